/*
 * Shows character models in numbered slots, each with its own position, yaw and load state. A slot
 * is filled by character id: the table's image prefab is instantiated, and height and scale are
 * read from a separate "_AI" prefab. Every id that is shown and not in promotion goes into a
 * static cache shared by all instances. GetRandomCharacters builds up to eight hidden, blackened
 * models from that cache in slot 1's pose. Start captures the camera fov and the initial yaws that
 * OnEnable later restores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class CharacterViewData
{
    public Vector3 localPosition;
    public float rotateY = 0;
    /// <summary>
    /// Copied from rotateY in Start so that OnEnable can undo drags.
    /// </summary>
    [HideInInspector]
    public float initialRotateY;
    /// <summary>
    /// -1 means nothing has been requested for the slot yet.
    /// </summary>
    [HideInInspector]
    public int currentId_ = -1;
    [HideInInspector]
    public GameObject characterObj_;
    [HideInInspector]
    public bool hideShadow = false;
    /// <summary>
    /// Counts pending async loads so that only the last callback builds a model.
    /// </summary>
    [HideInInspector]
    public int loadCount = 0;
};

public class LobbyCharacterView : MonoBehaviour
{
    public float scaleFactor = 1;
    public CharacterViewData[] dataList;
    public Camera mainCamera;
    public float aspectRatio = 1f;
    public int layer = -1;

    /// <summary>
    /// Static, so ids collect across every instance until ClearCache is called.
    /// </summary>
    static List<int> characterCache_ = new List<int>();
    /// <summary>
    /// UpdateFOV scales from this base value, so repeated calls do not compound.
    /// </summary>
    float fov_;
    /// <summary>
    /// OnEnable runs before Start on the first activation, and this flag makes that first call do
    /// nothing.
    /// </summary>
    bool isStarted_ = false;

    void Start()
    {
        isStarted_ = true;
        if (null != mainCamera)
        {
            fov_ = mainCamera.fov;
            // With a render texture, the aspect comes from aspectRatio; otherwise the fov is
            // fitted to the screen.
            if (null != mainCamera.targetTexture)
            {
                mainCamera.aspect = aspectRatio;
            }
            else
            {
                UpdateFOV();
            }
        }
        foreach (CharacterViewData data in dataList)
        {
            data.initialRotateY = data.rotateY;
        }
    }

    public void SetAspectRatio(float aspectRatio)
    {
        this.aspectRatio = aspectRatio;
        mainCamera.aspect = aspectRatio;
    }

    private void UpdateFOV()
    {
        // At 1024x768 the ratio is 0.75, so fov becomes fov_ * 1.25; at 1920x1080 the ratio is
        // 0.5625 and fov stays at fov_.
        float ratio = (float)Screen.height / (float)Screen.width;
        if (ratio >= 0.6f)
        {
            mainCamera.fov = fov_ * ratio / 0.6f;
        }
        else
        {
            mainCamera.fov = fov_;
        }
    }

    void OnEnable()
    {
        if (false == isStarted_)
            return;

        foreach (CharacterViewData data in dataList)
        {
            PlayAnimation(data);
            // Restores the starting yaw, discarding rotation added by RotateDelta.
            data.rotateY = data.initialRotateY;
            if (null != data.characterObj_)
            {
                data.characterObj_.transform.localRotation = Quaternion.AngleAxis(data.rotateY, Vector3.up);
            }
        }
    }

    void onCharacterLoaded(AssetBundleAsyncInfo asyncInfo)
    {
        CharacterViewData viewData = (CharacterViewData)asyncInfo.param;
        // If two loads were queued, the first callback drops the count to 1 and returns, and only
        // the second builds the model, using currentId_ as it is at that moment.
        viewData.loadCount = Mathf.Max(0, viewData.loadCount - 1);
        if (viewData.loadCount != 0)
        {
            return;
        }

        LoadCharacter(viewData, asyncInfo.asset as GameObject);
    }

    public void LoadCharacter(int slot, int character, bool hideShadow)
    {
        // Slots are 1-based, so slot 1 maps to dataList[0].
        CharacterViewData viewData = dataList[slot - 1];
        // Requesting the id already set does nothing.
        if (character == viewData.currentId_)
        {
            return;
        }

        if (null != viewData.characterObj_)
        {
            Destroy(viewData.characterObj_);
        }
        viewData.currentId_ = character;
        viewData.hideShadow = hideShadow;

        // An id of 0 or less leaves the slot empty after destroying the old model.
        if (character <= 0)
        {
            return;
        }

        LoadCharacter(viewData, A.CharacterTable.GetCharacterImageData(character));
    }

    void onAssetBundleLoaded(string error)
    {
        SingletonMono<AssetBundleManager>.Instance.Unload();
        ProgressUI.instance.Hide();
    }

    void LoadAsync(CharacterViewData viewData)
    {
        ++viewData.loadCount;
        string key = A.CharacterTable.GetNameByCharacterId(viewData.currentId_);
        // The callback is found by name on this object, and viewData comes back in
        // asyncInfo.param.
        AssetBundleLoader.LoadAsync("ai/" + key + ".prefab", typeof(GameObject),
            gameObject, "onCharacterLoaded", viewData);
    }

    private void LoadCharacter(CharacterViewData viewData, GameObject prefab)
    {
        if (null != viewData.characterObj_)
        {
            Destroy(viewData.characterObj_);
        }
        viewData.characterObj_ = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        viewData.characterObj_.transform.parent = transform;

        string key = A.CharacterTable.GetNameByCharacterId(viewData.currentId_);
        // This second prefab is only read for its AI data; the instantiated model comes from the
        // first prefab.
        prefab = AssetBundleLoader.Load("ai/ai/" + key + "_AI.prefab", typeof(GameObject)) as GameObject;
        AI ai = prefab.GetComponent<AI>();
        float height = ai.data.height;
        if (height <= 0.0f)
        {
            // A non-positive configured height is replaced by one measured on the instance.
            height = LevelLoader.GetHeight(viewData.characterObj_);
        }
        // With ai.data.scale 2 and scaleFactor 1.5, uniformScale is 2 * 0.5 * 1.5 * 1 = 1.5.
        float uniformScale = ai.data.scale * 0.5f * scaleFactor * GetScale(ai.data.scale * height);
        viewData.characterObj_.transform.localScale = new Vector3(uniformScale, uniformScale, uniformScale);
        viewData.characterObj_.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
        viewData.characterObj_.transform.localPosition = viewData.localPosition;

        // A layer of -1 keeps the prefab's own layers.
        if (-1 != layer)
        {
            CommonUtil.ChangeLayer(viewData.characterObj_, layer);
        }
        PlayAnimation(viewData);

        if (viewData.hideShadow)
        {
            HideShadow(viewData.characterObj_);
        }

        // The cache records only ids that were actually built.
        AddCache(viewData.currentId_);
    }

    public Animation GetAnimation(int slot)
    {
        CharacterViewData viewData = dataList[slot - 1];
        if (null == viewData.characterObj_)
        {
            return null;
        }
        return viewData.characterObj_.GetComponentInChildren<Animation>();
    }

    public void PlayAnimation(int slot, string name)
    {
        Animation ani = GetAnimation(slot);
        if (null != ani)
        {
            ani.Play(name);
        }
    }

    private void PlayAnimation(CharacterViewData viewData)
    {
        PlayAnimation(viewData.characterObj_);
    }

    public void PlayAnimation(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        Animation ani = obj.GetComponentInChildren<Animation>();
        if (null != ani)
        {
            // Plays "idle" if the clip exists, otherwise "wait".
            if (null != ani["idle"])
            {
                ani.Play("idle");
            }
            else
            {
                ani.Play("wait");
            }
        }
    }

    float GetScale(float height)
    {
        return 1f;
    }

    void HideShadow(GameObject obj)
    {
        MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mesh in renderers)
        {
            // Only the first "shadow_plane" found is destroyed.
            if (mesh.gameObject.name == "shadow_plane")
            {
                Destroy(mesh.gameObject);
                break;
            }
        }
    }

    public void RotateDelta(int slot, float delta)
    {
        CharacterViewData viewData = dataList[slot - 1];
        if (null == viewData.characterObj_)
        {
            return;
        }
        // The sign is inverted and halved, so a delta of 10 turns the model by -5 degrees.
        viewData.rotateY += -delta * 0.5f;
        viewData.characterObj_.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
    }

    public GameObject[] GetRandomCharacters()
    {
        List<GameObject> list = new List<GameObject>();
        List<int> characterIds = GetRandomCharacterIds();
        // When slot 1 has a model, the first entry is that live model, so it is also blackened and deactivated below.
        if (null != dataList[0].characterObj_)
        {
            list.Add(dataList[0].characterObj_);
        }
        foreach (var character in characterIds)
        {
            GameObject prefab = A.CharacterTable.GetCharacterImageData(character);
            // Ids without an image prefab are skipped.
            if (null == prefab)
            {
                continue;
            }
            GameObject todo = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            todo.transform.parent = transform;

            string key = A.CharacterTable.GetNameByCharacterId(character);
            prefab = AssetBundleLoader.Load("ai/ai/" + key + "_AI.prefab", typeof(GameObject)) as GameObject;
            if (null == prefab)
            {
                continue;
            }
            AI ai = prefab.GetComponent<AI>();
            float height = ai.data.height;
            if (height <= 0.0f)
            {
                height = LevelLoader.GetHeight(todo);
            }
            float uniformScale = ai.data.scale * 0.5f * scaleFactor * GetScale(ai.data.scale * height);
            todo.transform.localScale = new Vector3(uniformScale, uniformScale, uniformScale);
            // Every extra model takes slot 1's yaw and position.
            todo.transform.localRotation = Quaternion.AngleAxis(dataList[0].rotateY, Vector3.up);
            todo.transform.localPosition = dataList[0].localPosition;

            if (-1 != layer)
            {
                CommonUtil.ChangeLayer(todo, layer);
            }
            if (dataList[0].hideShadow)
            {
                HideShadow(todo);
            }

            list.Add(todo);
            AddCache(character);
        }

        // Each model is returned inactive, blackened, with particles hidden and in its idle or
        // wait pose.
        foreach (var todo in list)
        {
            PlayAnimation(todo);
            CommonUtil.SetMeshColor(todo, Color.black);
            CommonUtil.HideParticles(todo, true);
            todo.SetActive(false);
        }

        return list.ToArray();
    }

    List<int> GetRandomCharacterIds()
    {
        List<int> characterIds = new List<int>();
        characterIds.AddRange(characterCache_);
        // With 3 cached ids, 5 more are asked from the table; with 11, three are removed at
        // random; with exactly 8, the list is unchanged.
        if (characterIds.Count < 8)
        {
            characterIds.AddRange(A.CharacterTable.GetCharacterIdList(8 - characterIds.Count));
        }
        else
        {
            while (characterIds.Count > 8)
            {
                characterIds.RemoveAt(UnityEngine.Random.Range(0, characterIds.Count));
            }
        }
        return characterIds;
    }

    static void AddCache(int character)
    {
        // Promotion characters never enter the cache.
        if (A.CharacterTable.IsCharacterInPromotion(character))
        {
            return;
        }

        // A negative index means the id is absent, so the cache holds no duplicates.
        if (0 > characterCache_.FindIndex(x => x == character))
        {
            characterCache_.Add(character);
        }
    }

    public static void ClearCache()
    {
        // Because the list is static, this clears it for every instance.
        characterCache_.Clear();
    }
}
