using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleManager : SingletonMono<AssetBundleManager>
{
    #region CONST STATIC
    public delegate void NoticeAssetBundleManager(bool isSuccess, UnityEngine.Object obj,
                                                    string downLoadURL, int? abversion,
                                                        string assetName, System.Type assetType,
                                                            string msg);
    private readonly int defaultCachingVersion = 1;
    private readonly string urlHostAddress = string.Empty;
    private Dictionary<string, AssetBundle> opendAssetBundles = new Dictionary<string, AssetBundle>();
    private Queue<OpenWaitBundle> openWaitBundles = new Queue<OpenWaitBundle>();
    #endregion

    #region PROPERTY
    private bool NowOpenning { get; set; }
    #endregion

    #region PUBLIC
    //리소스 다운로드, 캐싱 없음.
    public void NonCachingDownLoadAsset(string downloadurl, string assetName, System.Type assetType, NoticeAssetBundleManager callback)
    {
        StartCoroutine(NonCachingDownLoadAssetProcess(downloadurl, assetName, assetType, callback));
    }

    //리소스 캐싱 및 다운로드
    public void CachingDownLoadAsset(string downloadurl, int? abversion, string assetName, System.Type assetType, NoticeAssetBundleManager callback)
    {
        if (!abversion.HasValue)
            abversion = this.defaultCachingVersion;

        StartCoroutine(CachingDownLoadAssetProcess(downloadurl, abversion.Value, new string[] { assetName }, assetType, callback, false));
    }

    //리소스 캐싱 및 다운로드
    public void CachingDownLoadAssets(string downloadurl, int? abversion, string[] assetNames, System.Type assetType, NoticeAssetBundleManager callback)
    {
        if (!abversion.HasValue)
            abversion = this.defaultCachingVersion;

        StartCoroutine(CachingDownLoadAssetProcess(downloadurl, abversion.Value, assetNames, assetType, callback, false));
    }

    public void CachingDownLoadAssetAll(string downloadurl, int? abversion, System.Type assetType, NoticeAssetBundleManager callback)
    {
        if (!abversion.HasValue)
            abversion = this.defaultCachingVersion;

        StartCoroutine(CachingDownLoadAssetProcess(downloadurl, abversion.Value, null, assetType, callback, true));
    }

    public void CachingDownLoadAssetBundle(string downloadurl, int? abversion, NoticeAssetBundleManager callback)
    {
        if (!abversion.HasValue)
            abversion = this.defaultCachingVersion;

        StartCoroutine(CachingDownLoadAssetProcess(downloadurl, abversion.Value, null, null, callback, false));
    }

    public void OpenAssetBundle(string downloadurl, int? abversion, NoticeAssetBundleManager callback)
    {
        if (!abversion.HasValue)
            abversion = this.defaultCachingVersion;

        string openindex = downloadurl + abversion;
        AssetBundle openAB = null;
        if (this.opendAssetBundles.TryGetValue(openindex, out openAB))
        {//이미 리소스가 열려있다. 한번에 하나의 버전만... 열리게 한다.
            callback(true, openAB, downloadurl, abversion, null, null, "Opend");
            return;
        }

        //현재 열고있는 놈이 없다면 열기.
        if (!this.NowOpenning)
        {
            this.NowOpenning = true;
            StartCoroutine(CachingDownLoadAssetBundleAndOpenProcess(downloadurl, abversion.Value, callback));
        }
        else
        {//현재 열고있는 놈이 있다면 추가
            this.openWaitBundles.Enqueue(new OpenWaitBundle(downloadurl, abversion.Value, callback));
        }//end if.
    }

    public void CloseAssetBundle(string downloadurl, int? abversion, bool unloadAllLoadedObjects = false)
    {
        if (!abversion.HasValue)
            abversion = this.defaultCachingVersion;

        string openindex = downloadurl + abversion;
        AssetBundle openAB = null;
        if (this.opendAssetBundles.TryGetValue(openindex, out openAB))
        {
            openAB.Unload(unloadAllLoadedObjects);
            this.opendAssetBundles.Remove(openindex);
        }
    }

    public void CloseAssetBundleAll(bool unloadAllLoadedObjects = true)
    {
        foreach (AssetBundle ab in this.opendAssetBundles.Values)
            ab.Unload(unloadAllLoadedObjects);

        this.opendAssetBundles.Clear();
    }

    public bool IsCachingAssetBundle(string downloadurl, int? version)
    {
        return Caching.IsVersionCached(downloadurl, version.HasValue ? version.Value : this.defaultCachingVersion);
    }

    public bool RemoveCachingAssetBundle(string downloadurl)
    {
        return false;
    }

    // The stage-level scenes come with the game (no level bundles to open): the listener hears success
    // (an empty error) at once.
    public void LoadDynamicAssetBundles(string levelName, GameObject listener, string methodName)
    {
        listener.SendMessage(methodName, string.Empty);
    }

    public void UnloadDynamicAssetBundles()
    {
        CloseAssetBundleAll(false);
    }

    public void Unload()
    {
        CloseAssetBundleAll();
    }
    #endregion

    #region PROCESS
    private IEnumerator NonCachingDownLoadAssetProcess(string downloadurl, string assetName, System.Type assetType, NoticeAssetBundleManager callback)
    {
#if UNITY_WEBPLAYER
        using (WWW www = new WWW(downloadurl))
#else
        using (WWW www = WWW.LoadFromCacheOrDownload(downloadurl, 0))
#endif
        {
            yield return www;
            if (www.error != null)
            {
                callback(false, null, downloadurl, null, assetName, assetType, www.error);
                yield break;
            }

            AssetBundle bundle = www.assetBundle;
            if (assetType == null)
            {
                callback(true, (UnityEngine.Object)bundle.mainAsset, downloadurl, null, assetName, assetType, null);
                bundle.Unload(false);
                yield break;
            }

            UnityEngine.Object obj = bundle.LoadAsset(assetName, assetType);

            callback(true, obj, downloadurl, null, assetName, assetType, null);

            bundle.Unload(false);
        }//end using.
    }

    private IEnumerator CachingDownLoadAssetBundleAndOpenProcess(string downloadurl, int abversion, NoticeAssetBundleManager callback)
    {
        // Wait for the Caching system to be ready
        while (!Caching.ready)
            yield return null;

        // Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
#if UNITY_WEBPLAYER
        using (WWW www = new WWW(downloadurl))
#else
        using (WWW www = WWW.LoadFromCacheOrDownload(downloadurl, abversion))
#endif
        {
            yield return www;

            if (www.error != null)
            {
                callback(false, null, downloadurl, null, null, null, www.error);
            }
            else
            {
                AssetBundle assetBundle = www.assetBundle;
                if (assetBundle == null)
                {
                    callback(false, null, downloadurl, abversion, null, null, "AssetBundle FAIL!");
                }
                else
                {
                    //열린 에셋번들을 저장
                    this.opendAssetBundles.Add(downloadurl + abversion, assetBundle);

                    callback(true, assetBundle, downloadurl, abversion, null, null, null);
                }
            }
        }//end using.

        //열려있는게 있다면 열자.
        if (0 < this.openWaitBundles.Count)
        {
            OpenWaitBundle obwb = this.openWaitBundles.Dequeue();
            StartCoroutine(CachingDownLoadAssetBundleAndOpenProcess(obwb.abUrl, obwb.abVer, obwb.delegateCallback));
        }
        else
            this.NowOpenning = false;
    }

    private IEnumerator CachingDownLoadAssetProcess(string downloadurl, int abversion, string[] assetNames, System.Type assetType, NoticeAssetBundleManager callback, bool allLoad)
    {
        while (!Caching.ready)
            yield return null;

        AssetBundle bundle = null;
        // Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
        using (WWW www = WWW.LoadFromCacheOrDownload(downloadurl, abversion))
        {
            yield return www;
            if (www.error != null)
            {
                callback(false, null, downloadurl, null, null, assetType, www.error);
            }
            else
            {
                bundle = www.assetBundle;
                if (bundle == null)
                {
                    callback(false, null, downloadurl, abversion, null, null, "AssetBundle FAIL!");
                }
                else if (assetType == null)
                {
                    callback(true, (UnityEngine.Object)bundle.mainAsset, downloadurl, abversion, null, null, null);
                }
                else
                {
                    UnityEngine.Object[] objs = null;
                    if (allLoad)
                    {
                        objs = bundle.LoadAllAssets(assetType);
                    }
                    else
                    {
                        int sLength = assetNames.Length;
                        objs = new UnityEngine.Object[sLength];
                        for (int i = 0; i < sLength; ++i)
                        {
                            string name = assetNames[i];
                            UnityEngine.Object obj = bundle.LoadAsset(name, assetType);
                            objs[i] = obj;
                        }//end for.
                    }//end if.

                    foreach (UnityEngine.Object loaded in objs)
                        callback(true, loaded, downloadurl, abversion, null, assetType, null);
                }
            }
        }//end using.

        if (bundle != null)
            bundle.Unload(false);
    }
    #endregion

    #region UNITY override.
    private void OnDisable()
    {
        CloseAssetBundleAll();
    }
    private void Awake()
    {
        if (0 == this.urlHostAddress.Length)
            Debug.LogWarning("Have not connect URL.");

        this.NowOpenning = false;
    }
    private void OnDestory()
    {
        CloseAssetBundleAll();
    }
    #endregion

    #region INNER CLASS
    private sealed class OpenWaitBundle
    {
        public string abUrl;
        public int abVer;
        public NoticeAssetBundleManager delegateCallback;

        protected OpenWaitBundle()
        { }

        public OpenWaitBundle(string downloadurl, int abversion, NoticeAssetBundleManager callback)
        {
            abUrl = downloadurl;
            abVer = abversion;
            delegateCallback = callback;
        }
    }
    #endregion
}
