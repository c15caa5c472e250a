/*
 * Shows details of one owned character and the buttons to put it into, swap or remove it from the
 * three team slots. Setting data only stores it; OnEnable sets update_ so the next Update redraws
 * once, closing the panel in the Manage scene when the character is gone and loading slot 1 in the
 * UserInfo scene when nothing is set. UpdateUI fills stats, equipment, exp, skills, view and
 * buttons; UI_EQUIP and UI_SELECT_CHARACTER_SLOT events registered in Start later refresh status
 * and buttons.
 */
using UnityEngine;

public class MyCharacterInfo : MonoBehaviour
{
    private CharacterData data_;
    public UILabel nameLabel;
    public UIImageGauge gradeGauge;
    public UILabel enchantLabel;
    public UILabel atkTypeLabel;
    public UILabel hpLabel;
    public UILabel atkLabel;
    public UILabel defLabel;
    public UISlider expGauge;
    public UILabel expLabel;
    public UIButton selectBtn;
    public UIButton changeBtn;
    public UIButton unselectBtn;
    public UIButton ultimateEnchantBtn;
    public UISprite selectedSprite;
    public UISprite characterBgSprit;
    public UISprite maxLevelSprite;
    public MyCharacterSkillIcons skillIcons;
    public EquipmentSlot weaponSlot;
    public EquipmentSlot armorSlot;

    public LobbyCharacterView characterView;

    public MyPartyPanel teamPanel;

    /// <summary>
    /// Cleared before drawing in Update, so each enable redraws once.
    /// </summary>
    private bool update_ = false;
    /// <summary>
    /// Last slot index from a UI_SELECT_CHARACTER_SLOT event, returned by GetSelectedSlotIndex.
    /// </summary>
    private int slotIndex_ = 0;

    public CharacterData data {
        get {
            return data_;
        }
        set {
            data_ = value;
        }
    }

    void Awake()
    {
    }

    protected virtual void Start()
    {
        bool result = SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_EQUIP, gameObject, "UpdateStatus");
        bool result2 = SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_SELECT_CHARACTER_SLOT, gameObject, "UpdateSlotIndex");
    }

    void Close()
    {
        // Disables the whole camera object found in the parents, not only this panel.
        UICamera rootCamera = NGUITools.FindInParents<UICamera>(gameObject);
        rootCamera.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        update_ = true;

        if (null != maxLevelSprite) {
            maxLevelSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the slot the character already holds (csn 1, slot2csn 2, slot3csn 3), else the first
    /// empty of slots 2 and 3 (csn 0), else 1.
    /// </summary>
    private int GetDefaultCharacterSlotIndex()
    {
        if (data_.csn == UserManager.instance.myUser.csn) return 1;
        if (data_.csn == UserManager.instance.myUser.slot2csn) return 2;
        if (data_.csn == UserManager.instance.myUser.slot3csn) return 3;

        if (UserManager.instance.myUser.slot2csn == 0) return 2;
        if (UserManager.instance.myUser.slot3csn == 0) return 3;

        return 1;
    }

    void Update()
    {
        if (false == update_) return;

        update_ = false;

        if (LobbySceneBase.IsCurrentScene(LobbyScene.Manage)) {
            teamPanel.SendMessage("HideSelectButtons");

            if (data_ == null) {
                Close();
            }
            else {
                // A character UserManager no longer has closes the panel without drawing.
                if (UserManager.instance.existsCharacter(data_.csn) == false) {
                    Close();
                    return;
                }

                UpdateUI();
            }
        }
        else if (LobbySceneBase.IsCurrentScene(LobbyScene.UserInfo)) {
            if (data_ == null) {
                data_ = UserInfoMain.instance.GetCharacterDataBySlotIndex(1);
            }

            UpdateUI();
        }
    }

    protected void UpdateUI()
    {
        // 이름
        nameLabel.text = "[EEAC4D]LV" + data_.level + "[FFFFFF] " + A.CharacterTable.GetName(data_.character);

        int grade = A.CharacterTable.GetGrade(data_.character);
        gradeGauge.SetCount(grade);

        if (null != enchantLabel) {
            enchantLabel.text = "+" + data_.enchant;
        }

        atkTypeLabel.text = Localization.Localize("ATKTYPE" + (int)A.CharacterTable.GetAttackType(data_.character));

        UpdateStatus();

        if (null != expGauge) {
            // At maxLevelCap the gauge is full and reads MAX; otherwise progress runs between the
            // table exp of the previous level (0 at level 1) and this level, e.g. 100 and 300 with
            // exp 250 give 150 / 200 = 0.75, shown as 75%.
            if (data_.level == A.CharacterTable.maxLevelCap) {
                expGauge.sliderValue = 1.0f;
                expLabel.text = "MAX";
            }
            else {
                int prevNeedExp = 0;
                if (data_.level > 1) {
                    prevNeedExp = A.CharacterTable.GetCharacterExp(data_.level - 1);
                }
                int currNeedExp = A.CharacterTable.GetCharacterExp(data_.level);
                float expRatio = (float)(data_.exp - prevNeedExp) / (float)(currNeedExp - prevNeedExp);
                expGauge.sliderValue = expRatio;

                expLabel.text = Mathf.FloorToInt(expRatio * 100).ToString() + "%";
            }
        }

        if (null != selectedSprite) {
            selectedSprite.gameObject.SetActive(IsUsingCharacter());
        }

        if (null != maxLevelSprite) {
            maxLevelSprite.gameObject.SetActive(A.CharacterTable.IsMaxPromotionCharacter(data.character));
        }

        // This button is always hidden here.
        if (ultimateEnchantBtn != null) {
            ultimateEnchantBtn.gameObject.SetActive(false);
        }

        //Skill
        skillIcons.UpdateUI(data_.character);
        characterView.LoadCharacter(1, data_.character, true);

        // Grades 6 and 5 get their own background; any other grade uses bg_in_1.
        int grade2 = A.CharacterTable.GetGrade(data_.character);
        if (grade2 == 6) {
            characterBgSprit.spriteName = "bg_characterfx_1";
        }
        else if (grade2 == 5) {
            characterBgSprit.spriteName = "bg_characterfx_2";
        }
        else {
            characterBgSprit.spriteName = "bg_in_1";
        }

        UpdateButtonState();
    }

    private void UpdateStatus() {
        sStatusData status = A.CharacterTable.GetStatus(data_.csn, data_.character, data_.level, CharacterType.Player, false);

        hpLabel.text = status.hp.ToString();
        atkLabel.text = status.atk.ToString();
        defLabel.text = status.def.ToString();

        UpdateEquipment();
    }

    private void UpdateButtonState() {
        if (null != selectBtn) {
            selectBtn.gameObject.SetActive(!IsUsingCharacter());
        }
        if (null != unselectBtn) {
            // Unselect appears only for characters in slot 2 or 3; the slot 1 character cannot be
            // removed.
            unselectBtn.gameObject.SetActive(IsUsingCharacter() && GetSlotIndex() != 1);
        }
        if (null != changeBtn) {
            if (IsUsingCharacter() == false) changeBtn.gameObject.SetActive(false);
            else {
                // The change button is hidden for the slot 1 character while slots 2 and 3 are
                // both empty (csn 0).
                if (GetSlotIndex() == 1) {
                    if (UserManager.instance.myUser.slot2csn == 0 && UserManager.instance.myUser.slot3csn == 0) {
                        changeBtn.gameObject.SetActive(false);
                        return;
                    }
                }
                changeBtn.gameObject.SetActive(true);
            }
        }
    }

    private void UpdateEquipment() {
        if (null != weaponSlot) {
            weaponSlot.SetItem(data.weaponId);
        }

        if (null != armorSlot) {
            armorSlot.SetItem(data.armorId);

        }

        // Each slot gets its own set id plus one flag saying whether weapon and armor set ids are
        // equal.
        int w = EquipDataManager.GetSetId (data.weaponId);
        int a = EquipDataManager.GetSetId (data.armorId);

        if (null != weaponSlot) {
            weaponSlot.SetSetAbil (w, (w == a));
        }
        if (null != armorSlot) {
            armorSlot.SetSetAbil (a, (w == a));
        }
    }


    void ClickRandomLevelUp()
    {
        // At or past maxLevelCap an error popup shows; otherwise a confirmation with the price
        // from GetRandomLevelUpCash, whose OK calls SendRandomLevelUp.
        if (data_.level >= A.CharacterTable.maxLevelCap) {
            PopupUI.instance.ShowOk(Localization.Localize("ERROR12"));
        }
        else {
            PopupUI.instance.ShowOkCancel(
                string.Format(Localization.Localize("LOBBY7"), CommonData.GetRandomLevelUpCash(data_.level))
                , gameObject, "SendRandomLevelUp");
        }
    }

    void SendRandomLevelUp()
    {
        // Cash is checked again here; too little offers MoveToCashShop, otherwise levelupgacha is
        // requested with sid and csn, passing onSuccessLevelUp and LoadTitle as callback names.
        if (UserManager.instance.myUser.cash < CommonData.GetRandomLevelUpCash(data_.level)) {
            PopupUI.instance.ShowOkCancel(Localization.Localize("SHOP3"), gameObject, "MoveToCashShop");
        }
        else {
            string url = "levelupgacha?sid=" + UserManager.instance.myUser.sid;
            url += "&csn="+data_.csn;
            
            WWWUtil.instance.Get(url, gameObject, "onSuccessLevelUp", "LoadTitle");
        }
    }

    void onSuccessLevelUp(string text)
    {
        ManageMain comp = LobbySceneBase.instance.manageMain.GetComponent<ManageMain>();
        comp.levelUpPanel.Show(data_, text);
        UpdateUI();
    }

    bool IsSameSlotIndex()
    {
        return GetSelectedSlotIndex() == GetSlotIndex();
    }

    bool IsUsingCharacter()
    {
        // True when the csn matches any of the three team slots.
        if (data.csn == UserManager.instance.myUser.csn
            || data.csn == UserManager.instance.myUser.slot2csn
            || data.csn == UserManager.instance.myUser.slot3csn) return true;

        return false;
    }

    void ClickSelect()
    {
        Close();
        teamPanel.SendMessage("ClickSelectCharacter", data_.csn);
    }

    void ClickUnselect()
    {
        Close();
        teamPanel.SendMessage("ClickUnselectCharacter", data_.csn);
    }

    /// <summary>
    /// Returns 1 to 3 for a team slot and -1 when the character is not in the team.
    /// </summary>
    int GetSlotIndex()
    {
        if (data.csn == UserManager.instance.myUser.csn) return 1;
        if (data.csn == UserManager.instance.myUser.slot2csn) return 2;
        if (data.csn == UserManager.instance.myUser.slot3csn) return 3;
        return -1;
    }

    void UpdateSlotIndex(CustomEventObj evt)
    {
        slotIndex_ = (int)evt.arguments["slotIndex"];
        UpdateButtonState();
    }

    int GetSelectedSlotIndex()
    {
        return slotIndex_;
    }
}
