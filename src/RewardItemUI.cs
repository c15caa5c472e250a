using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Single shared reward popup. Every Show call reuses this one object and its state, and closing it
/// can chain into the next queued equipment popup.
/// </summary>
public class RewardItemUI : MonoBehaviour
{
    private static RewardItemUI instance_;

    public UICamera rootCamera;
    public UILabel titleLabel;
    public UILabel countLabel;
    public UILabel descLabel;
    public UITexture iconTexture;
    public UIButton closeButton;
    public RewardItemSlot[] itemSlots;

    private List<UICamera> cameraList_ = new List<UICamera>();
    private GameObject eventListener_ = null;
    private string methodName_ = null;

    private List<int> itemList_ = new List<int>();
    private bool isGacha_ = false;
    private string chatMsgType_ = null;

    private int boxId_ = 0;
    private REWARD_TYPE rewardType_ = REWARD_TYPE.NONE;

    public static RewardItemUI instance
    {
        get
        {
            // Created on first access by instantiating the prefab, so later callers all get the
            // same popup.
            if (null == instance_)
            {
                GameObject prefab = AssetBundleLoader.Load("ui/RewardItemUI.prefab", typeof(GameObject)) as GameObject;
                GameObject gameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

                instance_ = gameObject.GetComponent<RewardItemUI>();
            }

            return instance_;
        }
    }

    public static void Show(string title, string icon, string msg, GameObject eventListener = null, string methodName = "", string desc = "")
    {
        string imgname = icon;
        // Contains matches anywhere in the path, so "ui/shopItem/img_gold_1" becomes
        // "ui/shopItem/img_gold_1.png", while a name already holding ".png" is left as is.
        if (!imgname.Contains(".png")) imgname += ".png";

        Texture texture = AssetBundleLoader.Load(imgname, typeof(Texture)) as Texture;

        Show(title, texture, msg, eventListener, methodName, desc);
    }

    public static void Show(string title, Texture texture, string msg, GameObject eventListener = null, string methodName = "", string desc = "")
    {
        instance.gameObject.SetActive(true);
        // Blocks input on every other UI camera until OnClose turns it back on.
        instance.EnableCollision(false);

        instance.countLabel.text = msg;
        instance.titleLabel.text = title;
        instance.descLabel.text = desc;
        instance.iconTexture.mainTexture = texture;
        instance.iconTexture.alpha = 1.0f;

        // Sizes the icon to the texture's pixel size. With a null texture the previous scale
        // stays.
        if (null != texture)
        {
            instance.iconTexture.transform.localScale = new Vector3(texture.width, texture.height, 1);
        }

        // Plain popups hide the list slots; only ShowList turns them on.
        foreach (RewardItemSlot slot in instance.itemSlots)
        {
            slot.gameObject.SetActive(false);
        }

        // Replaces any earlier listener, so only the latest caller is notified on close.
        instance.eventListener_ = eventListener;
        instance.methodName_ = methodName;
    }

    public static void ShowCoin(int count, string title, GameObject eventListener = null, string methodName = "")
    {
        string msg = string.Format(Localization.Localize("REWARD2"), count);
        Show(title, "ui/shopItem/img_gold_1", msg, eventListener, methodName);
    }

    public static void ShowLife(int count, string title, GameObject eventListener = null, string methodName = "")
    {
        string msg = string.Format(Localization.Localize("REWARD5"), count);
        Show(title, "ui/shopItem/img_key_1", msg, eventListener, methodName);
    }

    public static void ShowCash(int count, string title, GameObject eventListener = null, string methodName = "")
    {
        string msg = string.Format(Localization.Localize("REWARD4"), count);
        Show(title, "ui/shopItem/img_crystal_1", msg, eventListener, methodName);
    }

    public static void ShowHalloweenChar(string title, GameObject eventListener = null, string methodName = "")
    {
        string msg = Localization.Localize("REWARD11");
        Show(title, "ui/character/2005", msg, eventListener, methodName);
    }

    public static void ShowHalloweenBox(string title, GameObject eventListener = null, string methodName = "")
    {
        string msg = Localization.Localize("REWARD10");
        Show(title, "ui/rewardItem/icon_10", msg, eventListener, methodName);
    }

    public static void ShowItemId(REWARD_TYPE type, int count, string title, GameObject eventListener = null, string methodName = "")
    {
        string msg = string.Empty;

        // A zero count shows only the reward name ("REWARDNAME" + type). Otherwise "REWARD" + type
        // is formatted with the count, e.g. type 7 and count 3 use "REWARD7" with {0} = 3.
        if(0 == count)
        {
            msg = Localization.Localize("REWARDNAME" + (int)type);
        }
        else
        {
            msg = string.Format(Localization.Localize("REWARD" + (int)type), count);
        }

        Show(title, GetImgName(type), msg, eventListener, methodName, Localization.Localize("REWARDDESC10"));
        // Every item-id reward also bumps the update counter and raises the new-update event.
        UserManager.instance.myUser.unread_msg = 1;

        SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_MSG_NEW_UPDATE));
    }

    public static string GetImgName(REWARD_TYPE type)
    {
        // Coin, cash, key and friend point use shop images. Every other type maps to
        // "ui/rewardItem/icon_" plus its numeric value.
        switch (type)
        {
            case REWARD_TYPE.COIN:
                return "ui/shopItem/img_gold_1";
            case REWARD_TYPE.CASH:
                return "ui/shopItem/img_crystal_1";
            case REWARD_TYPE.KEY:
                return "ui/shopItem/img_key_1";
            case REWARD_TYPE.FRIENDPOINT:
                return "ui/shopItem/img_heart_1";
            default:
                return "ui/rewardItem/icon_" + (int)type;
        }
    }

    private void ShowEquipmentPopup(int item_id, string title, GameObject eventListener, string methodName)
    {
        EquipData data = EquipDataManager.GetEquipData(item_id);
        if (null != data)
        {
            string msg = string.Format(Localization.Localize("REWARD3"), data.grade, data.name);
            Show(title, data.iconpath, msg, eventListener, methodName);

            // Show has already set the native texture size, so this enlarges it by 30%, e.g. 80x80
            // becomes 104x104.
            Vector3 scale = instance.iconTexture.transform.localScale;
            scale.x *= 1.3f;
            scale.y *= 1.3f;
            instance.iconTexture.transform.localScale = scale;

            if (5 <= data.grade)
            {
                VibrationManager.Vibrate();
            }
        }

        // The sound plays even when no equipment data is found.
        AudioManager.PlaySFX("item_lottery");
    }

    private void ShowEquipmentGachaPopup(int item_id, string title, GameObject eventListener, string methodName)
    {
        // Close stays disabled until the draw animation finishes, so OnClose cannot run mid-spin.
        closeButton.isEnabled = false;
        Texture texture = AssetBundleLoader.instance.iconNoneTexture;
        Show(title, texture, string.Empty, eventListener, methodName);

        // Started by name, so renaming GachaRoutine breaks this call silently.
        StartCoroutine("GachaRoutine", item_id);
    }

    private void ShowEquipmentCharacterGachaPopup(int item_id, string title, GameObject eventListener, string methodName)
    {
        closeButton.isEnabled = false;
        Texture texture = AssetBundleLoader.instance.iconNoneTexture;
        Show(title, texture, string.Empty, eventListener, methodName);

        StartCoroutine("EventGachaRoutine", item_id);
    }

    /// <summary>
    /// Swaps random icons every 0.1 s for about 3 s of frame time, then settles on entry 0 and
    /// shows the result text.
    /// </summary>
    private IEnumerator GachaRoutine(int item_id)
    {
        Texture[] textureList = EquipDataManager.GetRandomIconTextures(item_id);
        int r = Random.Range(0, textureList.Length);

        Vector2 size = new Vector2();
        // Uses the first texture enlarged by 1.3, matching the size of the non-animated equipment
        // popup.
        size.x = textureList[0].width * 1.3f;
        size.y = textureList[0].height * 1.3f;
        RewardItemUI.instance.iconTexture.transform.localScale = size;

        float delay = 3.0f;
        float changeTex = 0.1f;
        int prevR = 0;

        AudioManager.PlaySFX("item_lottery_loding");

        while (true)
        {
            RewardItemUI.instance.iconTexture.mainTexture = textureList[r];

            // Checked only between swaps, so the spin ends at the first 0.1 s interval in which
            // the 3 s delay runs out.
            if (0 >= delay) break;

            while (0 < changeTex)
            {
                delay -= Time.deltaTime;
                changeTex -= Time.deltaTime;
                yield return 0;
            }

            // Keeps drawing until the index differs from the current one, so the same icon is
            // never shown twice in a row.
            while (true)
            {
                prevR = Random.Range(0, textureList.Length);
                if (prevR != r)
                {
                    r = prevR;
                    break;
                }
            }
            changeTex = 0.1f;
        }

        RewardItemUI.instance.iconTexture.mainTexture = textureList[0];
        closeButton.isEnabled = true;
        EquipData data = EquipDataManager.GetEquipData(item_id);
        string msg = string.Format(Localization.Localize("REWARD3"), data.grade, data.name);
        RewardItemUI.instance.countLabel.text = msg;
        // Chat broadcast and vibration happen only for grade 5 or higher, and only when a chat
        // type was set by a gacha entry point.
        if(!string.IsNullOrEmpty(chatMsgType_) && 5 <= data.grade)
        {
            ChatUI.SendChat(chatMsgType_, item_id.ToString());

            VibrationManager.Vibrate();
        }

        AudioManager.PlaySFX("item_lottery");
    }

    private IEnumerator EventGachaRoutine(int item_id)
    {
        // Entry 0 is the won item, because ReadEventGachItemList puts it first.
        Texture[] textureList = ReadEventGachItemList(boxId_, item_id);
        int r = Random.Range(0, textureList.Length);
        
        Vector2 size = new Vector2();
        size.x = 100f;
        size.y = 100f;
        RewardItemUI.instance.iconTexture.transform.localScale = size;

        float delay = 3.0f;
        float changeTex = 0.1f;
        int prevR = 0;

        AudioManager.PlaySFX("item_lottery_loding");

        while (true)
        {
            RewardItemUI.instance.iconTexture.mainTexture = textureList[r];

            if (0 >= delay) break;

            while (0 < changeTex)
            {
                delay -= Time.deltaTime;
                changeTex -= Time.deltaTime;
                yield return 0;
            }

            while (true)
            {
                prevR = Random.Range(0, textureList.Length);
                if (prevR != r)
                {
                    r = prevR;
                    break;
                }
            }
            changeTex = 0.1f;
        }

        RewardItemUI.instance.iconTexture.mainTexture = textureList[0];
        closeButton.isEnabled = true;
        string msg = string.Empty;
        // Character rewards are read from character data; every other type is treated as
        // equipment.
        if(rewardType_ == REWARD_TYPE.CHARACTER)
        {
            msg = string.Format(Localization.Localize("REWARD3"), A.CharacterTable.GetGrade(item_id), A.CharacterTable.GetName(item_id));
        }
        else
        {
            EquipData data = EquipDataManager.GetEquipData(item_id);
            msg = string.Format(Localization.Localize("REWARD3"), data.grade, data.name);
        }
        RewardItemUI.instance.countLabel.text = msg;

        AudioManager.PlaySFX("item_lottery");
    }

    /// <summary>
    /// Builds the icons for one box from the event list. Entry 0 is the won item, which is also
    /// added once more in list order.
    /// </summary>
    private Texture[] ReadEventGachItemList(int boxId, int reward_item_id)
    {
        TextAsset textAsset = AssetBundleLoader.Load("text/data/eventGachaList.txt", typeof(TextAsset)) as TextAsset;
        JsonReader reader = new JsonReader(textAsset.text);
        
        int temp_box_id = 0;
        int temp_item_id = 0;
        REWARD_TYPE temp_reward_type = REWARD_TYPE.NONE;
        List<Texture> textureList = new List<Texture>();

        while(reader.Read())
        {
            if ("ObjectStart" == reader.Token.ToString())
            {

            }
            else if ("ObjectEnd" == reader.Token.ToString())
            {
                // Fields collected from the properties are checked at each object end. They are
                // not reset between objects, so an object missing a field keeps the previous
                // object's value.
                if(boxId == temp_box_id)
                {
                    // Reward types other than character and equipment use the empty icon.
                    Texture t = AssetBundleLoader.instance.iconNoneTexture;
                    if(temp_reward_type == REWARD_TYPE.CHARACTER)
                    {
                        t = AssetBundleLoader.Load("ui/character/" + temp_item_id + ".png", typeof(Texture)) as Texture;
                    }
                    else if(temp_reward_type == REWARD_TYPE.EQUIPMENT)
                    {
                        EquipData equipData = EquipDataManager.GetEquipData(temp_item_id);
                        t = equipData.iconTexture;
                    }

                    if(t != null)
                    {
                        if(reward_item_id == temp_item_id)
                        {
                            // Inserted at the front for the final frame and also appended below,
                            // so it still takes part in the spin.
                            textureList.Insert(0, t);
                        }

                        textureList.Add(t);
                    }
                }
            }
            else if ("PropertyName" == reader.Token.ToString())
            {
                if (JsonUtil.IsPropertyName(reader, "box_id"))
                {
                    temp_box_id = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "item_id"))
                {
                    temp_item_id = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "reward_type"))
                {
                    temp_reward_type = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
                }
            }
        }

        return textureList.ToArray();
    }

    private void ShowNextEquipmentPopup(string title, GameObject eventListener, string methodName)
    {
        // An empty queue ends the chain. This is how OnClose stops after the last item.
        if(0 == itemList_.Count) return;

        int item_id = itemList_[0];
        itemList_.RemoveAt(0);

        if(false == isGacha_)
        {
            ShowEquipmentPopup(item_id, title, eventListener, methodName);
        }
        else
        {
            ShowEquipmentGachaPopup(item_id, title, eventListener, methodName);
        }
    }

    public static void ShowEquipment(int item_id, string title, GameObject eventListener = null, string methodName = "")
    {
        instance.isGacha_ = false;
        // Clearing the queue makes closing this popup show nothing further.
        instance.itemList_.Clear();
        instance.ShowEquipmentPopup(item_id, title, eventListener, methodName);
    }

    public static void ShowEquipment(int[] item_id_list, string title, GameObject eventListener = null, string methodName = "")
    {
        instance.isGacha_ = false;
        instance.itemList_.Clear();
        // Shows the first item now; each later item appears when the previous popup closes.
        instance.itemList_.AddRange(item_id_list);
        instance.ShowNextEquipmentPopup(title, eventListener, methodName);
    }

    public static void ShowEquipmentGacha(int item_id, string title, GameObject eventListener = null, string methodName = "")
    {
        instance.isGacha_ = true;
        // The single-draw and multi-draw entry points tag their chat messages with different
        // types.
        instance.chatMsgType_ = "EQUTKT";
        instance.itemList_.Clear();
        instance.ShowEquipmentGachaPopup(item_id, title, eventListener, methodName);
    }

    public static void ShowEquipmentGacha(int[] item_id_list, string title, GameObject eventListener = null, string methodName = "")
    {
        instance.isGacha_ = true;
        instance.chatMsgType_ = "EQU";
        instance.itemList_.Clear();
        instance.itemList_.AddRange(item_id_list);
        instance.ShowNextEquipmentPopup(title, eventListener, methodName);
    }

    public static void ShowList(string title, string msg, KeyValuePair<int, int>[] rewardList)
    {
        // An empty list returns without opening the popup.
        if(0 == rewardList.Length) return;
        else if(1 == rewardList.Length)
        {
            // Each pair holds a reward type as the key and an amount as the value. A single
            // currency or Halloween reward uses its dedicated popup instead of the slot list.
            REWARD_TYPE rewardType = (REWARD_TYPE)rewardList[0].Key;

            if(rewardType == REWARD_TYPE.COIN)
            {
                ShowCoin(rewardList[0].Value, title);
                return;
            }
            else if(rewardType == REWARD_TYPE.CASH)
            {
                ShowCash(rewardList[0].Value, title);
                return;
            }
            else if(rewardType == REWARD_TYPE.KEY)
            {
                ShowLife(rewardList[0].Value, title);
                return;
            }
            else if(rewardType == REWARD_TYPE.HALLOWEEN_CHARACTER)
            {
                ShowHalloweenChar(title);
                return;
            }
            else if(rewardType == REWARD_TYPE.HALLOWEEN_GACHA)
            {
                ShowHalloweenBox(title);
                return;
            }
        }

        for(int i = 0; i < instance.itemSlots.Length; ++i)
        {
            // Slots beyond the list are hidden, and entries beyond the slot count are not shown.
            if(i < rewardList.Length)
            {
                instance.itemSlots[i].gameObject.SetActive(true);
                instance.itemSlots[i].SetData(rewardList[i]);
            }
            else
            {
                instance.itemSlots[i].gameObject.SetActive(false);
            }
        }

        instance.gameObject.SetActive(true);
        instance.EnableCollision(false);

        instance.countLabel.text = string.Empty;
        instance.titleLabel.text = title;
        instance.descLabel.text = msg;
        instance.iconTexture.mainTexture = AssetBundleLoader.instance.iconNoneTexture;
        // The slots show the rewards, so the big icon is hidden here. Show sets alpha back to 1.
        instance.iconTexture.alpha = 0f;

        // List popups notify no one when closed.
        instance.eventListener_ = null;
        instance.methodName_ = string.Empty;
    }

    public static void ShowEquipmentCharacterGacha(int box_id, REWARD_TYPE rewardType, int item_id, string title, GameObject eventListener = null, string methodName = "")
    {
        instance.isGacha_ = true;
        // Stored for EventGachaRoutine, which reads box and type when it runs.
        instance.boxId_ = box_id;
        instance.rewardType_ = rewardType;
        instance.itemList_.Clear();
        instance.ShowEquipmentCharacterGachaPopup(item_id, title, eventListener, methodName);
    }

    /// <summary>
    /// Order matters: cameras are released and the listener is notified before deactivation. The
    /// next queued popup then reactivates this same object with the same listener and title.
    /// </summary>
    void OnClose()
    {
        EnableCollision(true);

        if (null != eventListener_)
        {
            eventListener_.SendMessage(methodName_, SendMessageOptions.DontRequireReceiver);
        }

        gameObject.SetActive(false);

        ShowNextEquipmentPopup(titleLabel.text, eventListener_, methodName_);
    }

    /// <summary>
    /// Disabling records only the cameras it actually switched off, adding to the record of a popup
    /// still shown. Enabling restores those cameras and clears the record. The popup's own camera is
    /// never touched.
    /// </summary>
    void EnableCollision(bool enable)
    {
        if(false == enable)
        {
            UICamera[] rootCameras = GameObject.FindObjectsOfType(typeof(UICamera)) as UICamera[];
            foreach (UICamera camera in rootCameras)
            {
                if (null == camera || camera == rootCamera) continue;

                if(true == camera.IsCollisionEnabled())
                {
                    camera.EnableCollision(false);
                    cameraList_.Add(camera);
                }
            }   
        }
        else
        {
            foreach(UICamera camera in cameraList_)
            {
                camera.EnableCollision(true);
            }
            cameraList_.Clear();
        }
    }
}
