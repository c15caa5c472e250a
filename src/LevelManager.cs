/*
 * Runs one play session of stages and levels. Awake picks a stage text file by game mode and
 * parses its JSON into levelList: each entry holds a level name, start and end door indexes, and a
 * bgm clip. The "detail" block goes to LevelRoundData. Start calls EnableLevel(0), which asks
 * LevelLoader to load the level and caches the doors, gates and switches. OnLoadLevelComplete then
 * wires up the player, camera, audio listener and mob regen, and turns on Update. From then on
 * Update polls each frame for player death, level clear and gate or switch unlocks. NextLevel
 * fades out, and OnFadeOutComplete either leaves for the lobby or enables the next level or stage.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LitJson;

public class LevelManager : MonoBehaviour {

    /// <summary>
    /// Backing field for the static instance property; Awake sets it and OnDestroy clears it.
    /// </summary>
    public static LevelManager instance_;

    //사운드
    public LevelListData[] levelList;
    public AudioClip portalAudioClip;
    public AudioClip doorAudioClip;

    [HideInInspector]
    public int currentLevel;
    [HideInInspector]
    public int currentTheme;

    /// <summary>
    /// Gates all of Update's checks; it stays false from EnableLevel until OnLoadLevelComplete, and
    /// after game over or final clear.
    /// </summary>
    protected bool updateEnabled_;
    /// <summary>
    /// Read through isControlEnabled; this class clears it on load, game over and final clear, and
    /// only SetControlEnabled turns it back on.
    /// </summary>
    protected bool controlEnabled_;
    private AI _myPlayerAI;
    private List<AI> _playerAIList = new List<AI>();
    /// <summary>
    /// Two bench slots for tagging; TagPlayer swaps the active player with the slot it is given.
    /// </summary>
    private AI[] _deckPlayerAI = new AI[2];
    /// <summary>
    /// Refreshed from LevelRoundData every enabled Update and cleared in NextLevel.
    /// </summary>
    protected AI[] _monsterAIList;
    /// <summary>
    /// Set only through SetSummonAI; EndSummon hides and clears it.
    /// </summary>
    private AI _summonAI;
    private bool _isSummon;
    protected bool isOpenDoor;
    protected bool isGameOver_;
    /// <summary>
    /// Gate numbers whose open coroutine has already been started this level, so each gate opens
    /// once; EnableLevel resets it.
    /// </summary>
    protected List<int> openGates;
    /// <summary>
    /// Same role as openGates, for switch numbers.
    /// </summary>
    protected List<int> openSwitchs;
    private GameObject startPointObj_;
    private GameObject endPointObj_;
    /// <summary>
    /// Gate number to scene object, cached at EnableLevel; GetGate falls back to a scene search on
    /// a miss.
    /// </summary>
    private Dictionary<int, GameObject> gates_;
    private Dictionary<int, GameObject> switchs_;

    [HideInInspector]
    public int playingIndex;
    /// <summary>
    /// -100 means the ground height has not been sampled yet; the first successful raycast in
    /// GetGroundPosition replaces it.
    /// </summary>
    public float terrainY_ = -100f;
    /// <summary>
    /// Indexed by tag slot 0 or 1; any other index throws.
    /// </summary>
    private bool[] tagCooltime = new bool[2];

    /*
     * unity event processing
     */
    protected virtual void Awake() {
        // Set first so anything reading LevelManager.instance during the rest of this Awake sees
        // this object.
        LevelManager.instance = this;

        // Must exist before LoadStage runs, because parsing the "detail" property calls
        // LevelRoundData.instance.
        gameObject.AddComponent<LevelRoundData>();
        gameObject.AddComponent<GimmickManager>();
        gameObject.AddComponent<CooltimeManager>(); // 쿨타임 오브젝트 생성

        int stageIndex = SharedData.stageIndex;

        // In Survivor mode, holding the SKIP one-shot item starts at stage index 2 instead of
        // SharedData.stageIndex.
        if(SharedData.GetGameMode() == GameMode.Survivor) {
            if(SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.SKIP)) {
                stageIndex = 2;
            }
        }

        // Fills levelList here, so it is ready before Start calls EnableLevel(0).
        LoadStage(stageIndex);
    }

    void OnDestroy() {
        LevelManager.instance = null;
        // Destroying the manager also resets the shared session data.
        SharedData.Reset();
    }

    //텍스트 파일로 된 데이터 읽기
    public string GetStageName(int stageIndex) {

        string stagefile;

        // Survivor stages can have numbered variants. Probing counts up until a file is missing,
        // then one variant is picked at random. Example: with 5-1 and 5-2 present and 5-3 absent,
        // appendix ends at 3 and Random.Range(1, 3) yields 1 or 2. If 5-1 is missing, the plain
        // "text/level/5" is used.
        if (SharedData.GetGameMode() == GameMode.Survivor) {
            int appendix = 1;
            stagefile = "text/level/" + stageIndex + "-" + appendix;
            TextAsset textAsset = AssetBundleLoader.Load(stagefile + ".txt", typeof(TextAsset)) as TextAsset;

            if (textAsset == null) {
                stagefile = "text/level/" + stageIndex;
            }
            else {
                while (textAsset != null) {
                    appendix++;
                    stagefile = "text/level/" + stageIndex + "-" + appendix;
                    textAsset = AssetBundleLoader.Load(stagefile + ".txt", typeof(TextAsset)) as TextAsset;

                }
                stagefile = "text/level/" + stageIndex.ToString() + "-" + Random.Range(1, appendix).ToString();
            }
        } else {
            stagefile = "text/level/" + stageIndex;
        }

        // Returns null when the chosen file cannot be loaded; otherwise it returns the path with
        // ".txt" appended.
        TextAsset _textAsset = AssetBundleLoader.Load(stagefile + ".txt", typeof(TextAsset)) as TextAsset;

        if (_textAsset == null) {
            return null;
        }

        return stagefile + ".txt";
    }

    private void LoadStage(int stageIndex) {
        string filename = GetStageName(stageIndex);

        // Recorded even when GetStageName found no file.
        currentTheme = stageIndex;

        LoadStage(filename);
    }

    private void LoadStage(string filename) {
        TextAsset textAsset = AssetBundleLoader.Load(filename, typeof(TextAsset)) as TextAsset;

        LoadStage(textAsset);
    }

    private void LoadStage(TextAsset textAsset) {
        List<LevelListData> listTemp = new List<LevelListData>();
        LevelListData data = null;

        // Tokens are walked in order: each ObjectStart creates a new entry, and each ObjectEnd
        // appends whatever entry data holds at that moment. Level objects are therefore expected
        // to be flat. The "detail" value is read by LevelRoundData.LoadJson from this same reader,
        // which then continues from wherever that call leaves it.
        JsonReader reader = new JsonReader(textAsset.text);

        while (reader.Read()) {

            if ("ObjectStart" == reader.Token.ToString()) {
                data = new LevelListData();
            }
            else if ("ObjectEnd" == reader.Token.ToString()) {
                listTemp.Add(data);
            }
            else if ("PropertyName" == reader.Token.ToString()) {
                if (JsonUtil.IsPropertyName(reader, "level")) {
                    data.level = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "startpoint")) {
                    data.startPoint = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "endpoint")) {
                    data.endPoint = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "detail")) {
                    LevelRoundData.instance.LoadJson(reader);
                }
            }
        }

        //bgm

        if (SharedData.GetGameMode() == GameMode.Normal) {
            // Normal mode: the first level defaults to the Nature track and the last level gets
            // the boss track. The theme switch then overrides the first, and Event overrides both.
            // With a single level, index 0 is also the last, so the theme track written afterwards
            // wins over StageBoss.
            listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Nature);
            listTemp[listTemp.Count-1].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.StageBoss);
            switch(CommonUtil.GetStageTheme(SharedData.stageIndex)) {
                case StageTheme.Nature:
                    listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Nature);
                    break;
                case StageTheme.Swamp:
                    listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Swamp);
                    break;
                case StageTheme.Darkness:
                    listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Dark);
                    break;
                case StageTheme.Fire:
                    listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Fire);
                    break;
                case StageTheme.Star:
                    listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Star);
                    break;
                case StageTheme.Event:
                    listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Event);
                    listTemp[listTemp.Count-1].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Event);
                    break;
            }
        }
        else if (SharedData.GetGameMode() == GameMode.Hell) {
            // Outside Normal mode only the first level gets a clip; the other entries keep
            // whatever LevelListData starts with.
            listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Hero);
        }
        // 대전
        else if (SharedData.GetGameMode() == GameMode.PvP) {
            listTemp[0].bgm =  BgmManager.GetBgmClip(BgmManager.BgmIndex.PVP);
        }
        // 보스
        else if (SharedData.GetGameMode() == GameMode.Boss) {
            listTemp[0].bgm =  BgmManager.GetBgmClip(BgmManager.BgmIndex.VSBoss);
        }
        else {
            listTemp[0].bgm = BgmManager.GetBgmClip(BgmManager.BgmIndex.Battle);
        }

        levelList = listTemp.ToArray();
    }

    // Use this for initialization
    protected virtual void Start() {
        // Fades in immediately, then starts loading level 0.
        LevelUIManager.instance.FadeInNow();

        EnableLevel(0);
    }

    public void resetMobAIList() {
        _monsterAIList = LevelRoundData.instance.GetMobAIList();
    }

    // Update is called once per frame
    protected virtual void Update() {
        // Does nothing while disabled or during a screen fade, so no checks run mid-load or
        // mid-transition.
        if (updateEnabled_ == false)
            return;
        if (LevelUIManager.IsFading())
            return;

        _monsterAIList = LevelRoundData.instance.GetMobAIList();

        // check game over
        if (GetMyPlayerAI().IsDead()) {
            isGameOver_ = true;
            updateEnabled_ = false;
            controlEnabled_ = false;
            LevelUIManager.instance.SendMessage("OnGameOver");
            LevelScoreData.instance.OnEndRound();

            return;
        }

        // check level clear
        if (LevelRoundData.instance.IsAllKeyMonsterDead()) {
            if (SharedData.GetGameMode() == GameMode.Normal ||
                SharedData.GetGameMode() == GameMode.Hell || 
                LevelRoundData.instance.IsMobRegenEnded()) {

                // isOpenDoor makes the door or clear sequence run once per level. It is reset in
                // OnLoadLevelComplete, and below while the final clear waits for play to resume.
                if (isOpenDoor)
                    return;

                isOpenDoor = true;

                // Update stops only when every monster is dead; otherwise it keeps running, and
                // isOpenDoor stops this block from repeating.
                if (LevelRoundData.instance.IsAllMonsterDead())
                    updateEnabled_ = false;

                // Before the last level, the exit door opens; on the last level, the clear
                // sequence runs instead.
                if (!IsFinalLevel()) {
                    StartCoroutine("OpenDoor");
                }
                else {
                    // 타이머 정지 상태 무시 예외처리..
                    if (Time.timeScale <= 0)
                    {
                        isOpenDoor = false;
                        updateEnabled_ = true;
                        return;
                    }
                    // Without a camera the clear sequence cannot zoom, so the flags are undone and
                    // the check is retried next frame.
                    if (null == PlayerTargetCamera.instance)
                    {
                        isOpenDoor = false;
                        updateEnabled_ = true;
                        return;
                    }

                    updateEnabled_ = false;
                    controlEnabled_ = false;
                    LevelUIManager.instance.SetMoveTarget(kMoveTargetType.none);
                    LevelUIManager.instance.SetMonsterTarget(null);
                    AudioManager.PlaySFX("Stage_Clear_start", 0f);
                    PlayerTargetCamera.instance.ZoomIn();
                    isGameOver_ = true;

                    // Half speed during the clear sequence; ExitGame() puts the time scale back to
                    // 1.
                    Time.timeScale = 0.5f;

                    LevelUIManager.instance.SendMessage("OnLevelClear");
                }
            }

            return;
        }


        // 문
        int[] gateNos = LevelRoundData.instance.GetGates();
        if (gateNos != null) {
            for (int i = 0; i < gateNos.Length; i++) {
                if (openGates.Contains(gateNos[i])) {
                    continue;
                }

                // Each gate opens once per level: its number is recorded before the coroutine
                // starts, so later frames skip it.
                if (LevelRoundData.instance.IsAllGateKeeperDead(gateNos[i])) {
                    openGates.Add(gateNos[i]);
                    StartCoroutine("OpenGate", gateNos[i]);
                }
            }
        }

        // 스위치
        int[] switchNos = LevelRoundData.instance.GetSwitchs();
        if (switchNos != null) {
            for (int i = 0; i < switchNos.Length; i++) {
                if (openSwitchs.Contains(switchNos[i])) {
                    continue;
                }

                // Switches follow the same once-per-level rule as gates, tracked in openSwitchs.
                if (LevelRoundData.instance.IsAllSwitchKeeperDead(switchNos[i])) {
                    openSwitchs.Add(switchNos[i]);
                    StartCoroutine("OpenSwitch", switchNos[i]);
                }
            }
        }
    }

    // 게이트는 특정 몹이 전멸하면 열림
    // 객체는 GateChecker가 Trigger로 관리
    IEnumerator OpenDoor() {
        GameObject endPoint = GetEndPoint();
        // Null when the level has no end door (end index -1), in which case nothing opens.
        if (null == endPoint) {
            yield break;
        }

        // WaitForSeconds uses scaled time, so the delay stretches if Time.timeScale is lowered.
        yield return new WaitForSeconds(0.5f);

        endPoint.SendMessage("OpenDoor");
    }
    IEnumerator OpenGate(int gateNo) {
        // Passing false uses the cached lookup; GetGate ignores its second argument.
        GameObject gate = GetGate(gateNo, false);
        if (null == gate) {
            yield break;
        }

        yield return new WaitForSeconds(0.5f);

        gate.SendMessage("OpenGate");
    }
    IEnumerator OpenSwitch(int switchNo) {
        GameObject gate = GetSwitch(switchNo, false);
        if (null == gate) {
            yield break;
        }

        yield return new WaitForSeconds(0.5f);

        gate.SendMessage("OpenSwitch");
    }

    public void EnableLevel(int level) {
        // Updates and controls are disabled, and the audio listener moves back onto this object
        // before the old player goes away; OnLoadLevelComplete re-enables them.
        updateEnabled_ = false;
        controlEnabled_ = false;
        AttachAudioListener(false);

        //레벨 로드시
        if (levelList != null) {
            LevelLoader.instance.LoadLevel(levelList[level].level, 
                levelList[level].startPoint, gameObject);
        }
        else {
            // With no parsed stage data, LevelLoader gets a null level and start index -1.
            LevelLoader.instance.LoadLevel(null, -1, gameObject);
        }

        // Must be set before the refreshed lookups below, since GetStartPoint and GetEndPoint
        // index levelList by currentLevel.
        currentLevel = level;
        startPointObj_ = GetStartPoint(true);
        endPointObj_ = GetEndPoint(true);
        gates_ = GetGates(LevelRoundData.instance.GetGates());
        switchs_ = GetSwitchs(LevelRoundData.instance.GetSwitchs());
        // Fresh lists, so gates and switches of the new level can open even if their numbers
        // repeat from the last level.
        openGates = new List<int>();
        openSwitchs = new List<int>();
    }

    public Vector3 GetGroundPosition(Vector3 pos_)
    {
        Vector3 pos = pos_;

        // Samples the ground once. A ray is cast down from y = 100 at the given x/z, restricted by
        // the layer mask, and every later call reuses that height at any x/z. Example: a hit at y
        // = 2.5 makes every returned position sit at y = 2.5. A miss leaves the sentinel in place,
        // so that call returns y = -100 and the next call casts again.
        if (terrainY_ == -100.0f)
        {
            pos.y = 100f;

            // 처음에 한번만 발사하여 지하에 위치한 플레이어들을 밖으로 꺼낸다.
            RaycastHit hitInfo;
            if (Physics.Raycast(pos, Vector3.down, out hitInfo, float.PositiveInfinity, 512))
            {
                terrainY_ = hitInfo.point.y;
            }
        }

        pos.y = terrainY_;

        return pos;
    }

    public GameObject GetStartPoint(bool bUpdate = false) {
        // Returns the cache unless bUpdate forces a new lookup. A start index of -1 means the
        // object named "StartPoint"; otherwise the name is built from it, e.g. 3 gives "Door3".
        // GameObject.Find returns null when no active object has the name.
        if (bUpdate == false && null != startPointObj_) {
            return startPointObj_;
        }

        int startIndex = levelList[currentLevel].startPoint;
        GameObject startPointObj = null;
        if (startIndex != -1) {
            string name = "Door" + startIndex;
            startPointObj = GameObject.Find(name);
        }
        else {
            startPointObj = GameObject.Find("StartPoint");
        }

        return startPointObj;
    }

    public Vector3 GetStartPointPosition() {
        GameObject startPointObj = GetStartPoint();

        // A point 1.5 units along the start object's local forward axis. Example: at (0,0,0)
        // facing +x, this gives (1.5,0,0).
        Vector3 v = new Vector3(0, 0, 1.5f);
        v = startPointObj.transform.rotation * v;

        return startPointObj.transform.position + v;
    }

    public GameObject GetEndPoint(bool bUpdate = false) {
        // Without bUpdate, the cached end point is returned once startPointObj_ has been set. An
        // end index of -1 means the level has no exit door.
        if (bUpdate == false && null != startPointObj_) {
            return endPointObj_;
        }

        int endIndex = levelList[currentLevel].endPoint;
        if (endIndex == -1) {
            return null;
        }

        GameObject endPointObj = null;
        if (endIndex != -1) {
            string name = "Door" + endIndex;
            endPointObj = GameObject.Find(name);
        }
               
        return endPointObj;
    }

    public Dictionary<int, GameObject> GetGates(int[] gateNos) {
        // Maps gate numbers to objects named "Gate" plus the number; missing objects are left out,
        // and a repeated number makes Dictionary.Add throw.
        Dictionary<int, GameObject> gates = new Dictionary<int, GameObject>();

        if (gateNos != null) {
            for (int i = 0; i < gateNos.Length; i++) {
                GameObject obj = GameObject.Find("Gate" + gateNos[i]);
                if (obj != null) {
                    gates.Add(gateNos[i], obj);
                }
            }
        }

        return gates;
    }

    public GameObject GetGate(int gateNo, bool bUpdate = false) {
        // Cached object first; otherwise a fresh scene search, which can return null.
        if (gates_.ContainsKey(gateNo)) {
            return gates_[gateNo];
        }

        return GameObject.Find("Gate" + gateNo);
    }

    public Dictionary<int, GameObject> GetSwitchs(int[] switchNos) {
        // Same mapping as GetGates, using objects named "Switch" plus the number.
        Dictionary<int, GameObject> switchs = new Dictionary<int, GameObject>();

        if (switchNos != null) {
            for (int i = 0; i < switchNos.Length; i++) {
                GameObject obj = GameObject.Find("Switch" + switchNos[i]);
                if (obj != null) {
                    switchs.Add(switchNos[i], obj);
                }
            }
        }

        return switchs;
    }

    public GameObject GetSwitch(int switchNo, bool bUpdate = false) {
        if (switchs_.ContainsKey(switchNo)) {
            return switchs_[switchNo];
        }

        return GameObject.Find("Switch" + switchNo);
    }

    /// <summary>
    /// Finishes a level load. It takes the player AI from the loaded player, then finds or creates
    /// the follow camera and reattaches the audio listener. Next it marks the entrance door and
    /// disables scene lights, then starts caching and mob regen by mode. It enables Update last, so
    /// the clear and death checks begin only after all of this is in place.
    /// </summary>
    protected virtual void OnLoadLevelComplete() {
        GameObject myPlayer = LevelLoader.instance.myPlayer;

        _myPlayerAI = myPlayer.GetComponentInChildren<AI>();

        PlayerTargetCamera camera = FindObjectOfType(typeof(PlayerTargetCamera)) as PlayerTargetCamera;
        if (null == camera) {
            // With no camera in the scene, the zoom camera prefab is spawned, offset from its
            // prefab position by the start point position.
            GameObject cameraPrefab = AssetBundleLoader.Load("etc/CameraZoom.prefab", typeof(GameObject)) as GameObject;
            GameObject temp = Instantiate(cameraPrefab) as GameObject;
            temp.transform.position += GetStartPointPosition();
            camera = temp.GetComponent<PlayerTargetCamera>();
        }

        // In PvP the camera gets no target here.
        if (SharedData.GetGameMode() != GameMode.PvP) {
            camera.targetObject = GetMyPlayer();
        } else {
            camera.targetObject = null;
        }

        AttachAudioListener(true);

        GameObject startPointObj = GetStartPoint();
        if (null != startPointObj) {
            startPointObj.SendMessage("SetAsEntrance", SendMessageOptions.DontRequireReceiver);
        }

        // ProudNetClient 로딩관련 임시 조치 
        GameObject[] gameObjs = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        // FindObjectsOfType returns only active objects, so every active object carrying a Light
        // is switched off.
        foreach (GameObject obj in gameObjs) {
            if (obj.GetComponent<Light>() != null) {
                obj.SetActive(false);
            }
        }

        // Mob regen starts only in Normal and Hell; other modes leave regen to other code.
        if (SharedData.GetGameMode() != GameMode.PvP) {
            LevelRoundData.instance.CreateCache();
        }

        if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) {
            LevelRoundData.instance.StartMobRegen();
        }
        PlayBGM();
        LevelUIManager.instance.FadeIn();
        updateEnabled_ = true;
        // Cleared here so the next level's clear sequence can run once.
        isOpenDoor = false;

        // 로딩 씬의 State 객체 완료 처리
        LoadingMain.OnLoadLevelComplete();
    }

    private Vector3 GetSummonPosition(int partyIndex) {
        // Slot 0 sits at local (-1,0,-1) and slot 1 is mirrored to (1,0,-1). The offset is rotated
        // by the inverse of the player's rotation and added to the player's position. Example:
        // with identity rotation at (5,0,5), slot 0 lands at (4,0,4) and slot 1 at (6,0,4).
        Vector3 summonPos = new Vector3(-1, 0, -1);
        if (partyIndex == 1) {
            summonPos.x = -summonPos.x;
        }

        Transform myPlayerTM = _myPlayerAI.GetRootGameObject().transform;
        summonPos = Quaternion.Inverse(myPlayerTM.rotation) * summonPos;
        summonPos += myPlayerTM.position;
        return summonPos;
    }

    public void SetMyPlayerAI(AI myPlayerAI) {
        _myPlayerAI = myPlayerAI;
    }

    public void SummonParty() {
        // The summon lasts 20 seconds, or 30 with the SUMMON one-shot item.
        float timer_ = 20.0f;
        if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.SUMMON)) {
            timer_ = 30.0f;
        }

        if (LevelUIManager.IsFading())
            return;

        if (GetMyPlayerAI().IsDead())
            return;

        int i = 0;
        // Each linked party member is activated, warped beside the player in slot order and reset
        // as a Player character. _isSummon becomes true only if at least one member exists.
        foreach (GameObject linkedObj in _myPlayerAI.linkedObjects) {
            linkedObj.SetActive(true);
            Vector3 spawnPos = GetSummonPosition(i++);
            bool result = linkedObj.GetComponentInChildren<AI>()._navAgent.Warp(spawnPos);
            linkedObj.transform.position = spawnPos;
            LevelUIManager.instance.ShowDustEffect(linkedObj.transform.position);

            AI _summon = linkedObj.GetComponentInChildren<AI>();
            _summon.Reset(0, CharacterType.Player, 0);
            _isSummon = true;
        }

        AI[] monsterList = GetMonsterAIList();

        foreach (AI _mob in monsterList) {
            // Every monster in the current list gets OnTargetDead, and those without a receiver
            // are skipped.
            _mob.SendMessage("OnTargetDead", SendMessageOptions.DontRequireReceiver);
        }

        LevelUIManager.instance.SendSummonStart(timer_);

        // Started by name so that EndSummon's StopCoroutine by the same name can cancel the timer
        // early.
        StartCoroutine("SummonEndRoutine", timer_);
    }

    private IEnumerator SummonEndRoutine(float timer_) {
        yield return new WaitForSeconds(timer_);
        EndSummon();

        yield break;
    }

    public void EndSummon() {
        // The timer is always cancelled, even when there is no summoned AI to hide; _summonAI
        // comes only from SetSummonAI, not SummonParty.
        StopCoroutine("SummonEndRoutine");

        if (null == _summonAI)
            return;

        _summonAI.GetRootGameObject().SetActive(false);

        LevelUIManager.instance.SendSummonEnd();
        LevelUIManager.instance.ShowDustEffect(_summonAI.GetRootGameObject().transform.position);
        _summonAI = null;
        _isSummon = false;
    }

    /// <summary>
    /// Zero-damage knockback on every living monster within 3 units of the current player, using
    /// squared distance against 9. Example: a monster 2.9 away gives 8.41 and is hit; one 3.1 away
    /// gives 9.61 and is not. TagPlayer calls it before swapping players, and by then the incoming
    /// player already stands at this position.
    /// </summary>
    public void TagExplosion(GameObject party) {
        AI _ai = GetMyPlayerAI();
        AI[] _mobArr = GetMonsterAIList();
        float distance_ = 3.0f;
        float force_ = 100;

        HitData hitData = new HitData();
        hitData.buffData = new BuffData(); // Tag 스킬에 위치한 버프..
        hitData.buffData2 = new BuffData(); // Tag 스킬에 위치한 버프..
        hitData.damageMul = 0;
        hitData.hitType = HitType.KnockBack;
        hitData.hitSound = null;
        hitData.isCritical = false;
        hitData.projectile = false;
        hitData.skillIndex = 0;
        hitData.force = force_;
        hitData.multiTargetType = MultiTargetType.Player;
        hitData.multiTargetRange = distance_;
        Vector3 TagPos = _ai.GetPosition();
        foreach (AI _mob in _mobArr) {
            if (!_mob.IsDead()) {
                if ((TagPos - _mob.GetPosition()).sqrMagnitude <= distance_ * distance_) {
                    _mob.GotoHitState(party, hitData);
                }
            }
        }
        LevelUIManager.instance.ShowDustEffect(_ai.GetPosition());
    }

    /// <summary>
    /// Swaps the active player with deck slot index. The outgoing player heals, goes to the deck
    /// slot and is hidden, and the incoming player takes over the camera, HUD and skills. No swap
    /// happens during a fade, after death, or when the slot is empty.
    /// </summary>
    public void TagPlayer(int index) {
        if (LevelUIManager.IsFading())
            return;

        if (GetMyPlayerAI().IsDead())
            return;

        AI _ai = GetDeckPlayerAI(index);

        if (_ai == null)
            return;

        AI myPlayerAI = GetMyPlayerAI();

        GameObject _go = _ai.GetRootGameObject();

        instance.AttachAudioListener(false);

        _go.transform.position = myPlayerAI.GetPosition();

        _go.SetActive(true);

        // Heal rate starts at 1. Outside PvP, HEAL_10 adds 0.1 and random item 3 or 103 adds 0.1
        // or 0.15. Example: HEAL_10 plus item 103 gives 1.25, so the outgoing player regains 0.3 ×
        // 1.25 = 37.5% of max HP, 375 of 1000.
        float healRate = 1f;
        if (SharedData.GetGameMode() != GameMode.PvP) {
            if (SharedData.CheckItemInfo(ONESHOT_ITEM_TYPE.HEAL_10)) {
                healRate += 0.1f;
            }

            if (UserManager.instance.myUser.randomitemid == 3) {
                healRate += 0.1f; // 10% 힐량 증가
            }
            else if (UserManager.instance.myUser.randomitemid == 103){
                healRate += 0.15f; // 15% 힐량 증가
            }
        }

		LevelUIManager.instance.ChangeTextureAndHeal( index, myPlayerAI.characterId,  myPlayerAI.status.maxhp );
        myPlayerAI.AddHP(myPlayerAI.status.maxhp * 0.3f * healRate, false);

        // 동기화..
        SharedData.UpdatePartyHP(index, myPlayerAI.status.hp);
        SharedData.UpdatePlayerHP(_ai.status.hp);

        HUDManager.instance.SetMyPlayerImage(_ai.characterId);
        HUDManager.instance.UpdateHP(_ai.status.hp, _ai.status.maxhp);

        TagExplosion(_go);

        LevelLoader.instance.myPlayer = _go;

        // _myPlayerAI still points at the outgoing player here, so this puts it into the slot the
        // incoming player left; SetMyPlayerAI comes later for that reason.
        SetDeckPlayerAI(index, _myPlayerAI);
        _ai._buffManager.ClearAllBuff();
        _ai._aniCtrl.StopAllEffects();


        // Kept buffs are read from the outgoing player before its buffs are cleared below. They
        // are applied to the incoming player at the end of the frame, after its own buff clear
        // above has run.
        BuffData[] mainTainBuff = _myPlayerAI._buffManager.GetMainTainBuff();
        StartCoroutine(SetBuffDataRoutine(mainTainBuff, _ai));


        myPlayerAI._buffManager.ClearAllBuff();
        myPlayerAI._aniCtrl.StopAllEffects();

        myPlayerAI.GetRootGameObject().SetActive(false);

        SetMyPlayerAI(_ai);
        // The playing index follows the incoming player's party index, not the deck slot number.
        playingIndex = _ai.partyIndex;

        _ai.ChangeSkillIcon();

        // swap 할때 멤버 csn도 바꾸어 준다
        SharedData.swapMyCsn(index);

        //카메라 변경
        PlayerTargetCamera camera = FindObjectOfType(typeof(PlayerTargetCamera)) as PlayerTargetCamera;
        camera.targetObject = _go;

        instance.AttachAudioListener(true);

        LevelScoreData.instance.tagCount++;
    }

    private IEnumerator SetBuffDataRoutine(BuffData[] buffList, AI _ai) {
        yield return new WaitForEndOfFrame();
        _ai._buffManager.AddBuff(buffList, true);
        yield break;
    }


    public bool isTagCooltime(int tagIndex) {
        return tagCooltime[tagIndex];
    }

    public void SetTagCooltime(int tagIndex, bool isCooltime) {
        tagCooltime[tagIndex] = isCooltime;
    }

    public bool isSummoning() {
        return _isSummon;
    }

    public bool IsAllPartyDead() {
        // False when the player has no linked party. Inactive members are skipped, so the result
        // is true when every active member is dead or none is active.
        if (_myPlayerAI.linkedObjects == null)
            return false;

        if (_myPlayerAI.linkedObjects.Length == 0)
            return false;

        foreach (GameObject partyMember in _myPlayerAI.linkedObjects) {
            if (false == partyMember.activeSelf) {
                continue;
            }

            if (!partyMember.GetComponentInChildren<AI>().IsDead()) {
                return false;
            }
        }

        return true;
    }

    protected void PlayBGM() {
        if (levelList == null)
            return;
        // Plays the clip of the current level, looping, as set by LoadStage.
        AudioManager.PlayBGM(levelList[currentLevel].bgm,true);
    }

    public virtual void NextLevel() {

        // In Normal and Hell, calling this on the last level does nothing, with no fade. Otherwise
        // the fade-out leads to OnFadeOutComplete, which loads what comes next.
        if ((SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell)
            && currentLevel >= levelList.Length - 1) {
            return;
        }

        LevelUIManager.instance.FadeOut();

        // Buffs are saved to shared data before the level changes.
        SharedData.myPlayerBuffList = _myPlayerAI._buffManager.GetBuffList();

        _monsterAIList = null;
        LevelRoundData.instance.ClearMobAIList();
    }

    private void OnFadeOutComplete() {
        // After game over or final clear, the fade ends in the lobby. Otherwise Normal and Hell
        // advance one level, and other modes load the next stage index and start at its level 0.
        if (isGameOver_) {
            ExitGame("lobby_main");
        }
        else {
            if (SharedData.GetGameMode() == GameMode.Normal || SharedData.GetGameMode() == GameMode.Hell) {
                EnableLevel(currentLevel + 1);
            }
            else {
                LoadStage(currentTheme + 1);
                EnableLevel(0);
            }
        }
    }

    public void ExitGame() {
        isGameOver_ = true;
        ExitGame("lobby_main");
        // The time scale is restored after the lobby load is requested, undoing the clear
        // sequence's half speed.
        Time.timeScale = 1f;
    }

    public bool IsAllMonsterDead() {
        // Null list gives false and null entries are skipped, so an empty list counts as all dead.
        if (_monsterAIList == null)
            return false;

        foreach (AI _ai in _monsterAIList) {
            if (null != _ai) {
                if (!_ai.IsDead()) {
                    return false;
                }
            }
        }

        return true;
    }

    public void GotoDieAllMonster() {
        if (_monsterAIList == null)
            return;

        foreach (AI _ai in _monsterAIList) {
            if (null != _ai) {
                if (!_ai.IsDead()) {

                    // Only living entries for which IsCharacter is true are killed.
                    if (_ai.IsCharacter()) {
                        _ai.GotoDie(true);
                    }
                }
            }
        }
    }

    public bool IsFinalLevel() {

        // No parsed stage data counts as the final level, so clearing it runs the clear sequence
        // rather than opening a door.
        if (levelList == null)
            return true;

        return currentLevel == levelList.Length - 1;
    }

    public GameObject GetMyPlayer() {
        if (null == _myPlayerAI)
            return null;

        return _myPlayerAI.GetRootGameObject();
    }

    public AI GetMyPlayerAI() {
        return _myPlayerAI;
    }

    public GameObject[] GetPartyList() {
        return _myPlayerAI.linkedObjects;
    }

    public AI GetDeckPlayerAI(int i) {
        if (i < 0 || i >= _deckPlayerAI.Length)
            return null;

        return _deckPlayerAI[i];
    }

    public AI[] GetDeckPlayerAIList() {
        return _deckPlayerAI;
    }

    public void SetDeckPlayerAI(int i, AI _deckAI) {
        _deckPlayerAI[i] = _deckAI;
    }

    public void SetSummonAI(AI _ai) {
        _summonAI = _ai;
    }

    public AI[] GetPlayerAIList() {
        // Reuses one list field but returns a new array, with the current player first, then each
        // active linked member.
        _playerAIList.Clear();
        _playerAIList.Add(_myPlayerAI);
        if (_myPlayerAI.linkedObjects != null) {
            for (int i = 0; i < _myPlayerAI.linkedObjects.Length; i++) {
                if (_myPlayerAI.linkedObjects[i].activeSelf) {
                    _playerAIList.Add(_myPlayerAI.linkedObjects[i].GetComponentInChildren<AI>());
                }
            }
        }
        return _playerAIList.ToArray();
    }

    public AI[] GetMonsterAIList() {
        return _monsterAIList;
    }

    public void ExitGame(string nextLevel) {
        // Leaving clears only the random item id of the current mode before the next scene loads.
        if (SharedData.GetGameMode() == GameMode.PvP) {
            UserManager.instance.myUser.pvprandomitemid = 0;
        }
        else if (SharedData.GetGameMode() == GameMode.Boss) {
            UserManager.instance.myUser.bossrandomitemid = 0;
        }
        else {
            UserManager.instance.myUser.randomitemid = 0;
        }

        LoadingMain.LoadLevel(nextLevel);
    }

    public void AttachAudioListener(bool bAttach) {
        GameObject myPlayer = GetMyPlayer();
        if (null == myPlayer) return;

        // Attaching moves the listener found under this object onto the player at zero local
        // offset; detaching moves the player's listener back under this object. Both do nothing
        // when there is no player or no listener.
        if (bAttach) {
            AudioListener temp = GetComponentInChildren<AudioListener>();
            if (null == temp) return;

            temp.transform.parent = myPlayer.transform;
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localRotation = Quaternion.identity;
        }
        else {
            AudioListener temp = myPlayer.GetComponentInChildren<AudioListener>();
            if (null == temp) return;

            temp.transform.parent = gameObject.transform;
        }
    }

    /*
     * 속성
     */

    public static LevelManager instance { get { return instance_; } set { instance_ = value; } }

    /*
     * 메서드
     */
    // True when exp reaches a level above prevLevel.
    public static bool IsLevelUp(int prevLevel, int exp) {
        return A.CharacterTable.GetLevelFromExp(exp) > prevLevel;
    }

    public static void LevelUpPlayer(int mycsn, int ctype, int level) {
        // The current player matches by csn; otherwise the first deck slot whose character id
        // equals ctype is leveled. Its tag HP bar is filled and its party HP is synced to the new
        // max.
        if (SharedData.myCsn == mycsn) {
            instance._myPlayerAI.ResetStatus(level, CharacterType.Player);
            instance._myPlayerAI.LevelUpEffect();
        }
        else {
            for (int i = 0; i < 2; i++) {
                AI _ai = instance.GetDeckPlayerAI(i);

                if (_ai != null && _ai.characterId == ctype) {
                    _ai.ResetStatus(level, CharacterType.Player);
                    LevelUIManager.instance.UpdateTagHPbar(i, 1);

                    // 동기화..
                    SharedData.UpdatePartyHP(i, _ai.status.maxhp);


                    break;
                }
            }
        }
    }

    /// <summary>
    /// The mode hooks from here on do nothing or return null or 0 in this class; overrides can
    /// supply mode-specific behavior.
    /// </summary>
    public virtual void HumanBomb() {
    }

    public virtual void SetCameraAI(AI _ai) {
    }

    public virtual AI[] GetPvPAIList() {
        return null;
    }

    public virtual AI[] GetEnemyAIList() {
        return null;
    }

    public virtual AI GetPvPAI(int index) {
        return null;
    }

    public virtual AI GetEnemyAI(int index) {
        return null;
    }

    public virtual void AddMyPvPAI(AI _ai) {

    }

    public virtual void AddEnemyPvPAI(AI _ai) {
    }

    public virtual void AddEnemyDeadCount() {
    }

    public virtual void AddPvPDeadCount() {
    }

    public virtual int GetResult() {
        return 0;
    }

    public virtual float GetPowerUpRate() {
        return 0;
    }

    /// <summary>
    /// Lets other code pause or resume Update's checks, for example around the final clear's
    /// time-scale retry.
    /// </summary>
    public void SetUpdateEnabled(bool _enabled) {
        updateEnabled_ = _enabled;
    }

    public bool isControlEnabled() {
        return controlEnabled_;
    }

    public void SetControlEnabled(bool _enabled) {
        controlEnabled_ = _enabled;
    }

    public virtual void AddBossDamage(int damage) {
    }

    public virtual int GetTotalBossDamage() {
        return 0;
    }

    public virtual void AddScore(AI ai, int score) {
    }

    public virtual bool IsUpdateEnabled() {
        return updateEnabled_;
    }

    public bool IsGameOver() {
        return isGameOver_;
    }

}
