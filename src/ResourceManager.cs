/*
 * Tracks resources that live in asset bundles, keyed by bundle path, asset name and type, and
 * hands out instances of them. Entries sit in the resources dictionary. Loads go through
 * AssetBundleManager with NoticeAssetLoad or NoticeAssetBundleOpen as callbacks, and these fill in
 * each entry's loaded object or bundle. GetAsset then clones the loaded object, loads it from the
 * opened bundle on first use, or falls back to Resources.Load for keys that were never registered.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Asset bundle resource manager
/// </summary>
public class ResourceManager : SingletonMono<ResourceManager>
{
    /// <summary>
    /// Resource structure
    /// </summary>
    private sealed class ResourceObject
    {
        public string assetBundlePath;		// AssetBundle Name
        public int assetBundleVersion;		// AssetBundle Version
        public string assetName;			// Resource asset file name
        public Type assetType;				// ResourceType
        /// <summary>
        /// Set by NoticeAssetLoad or lazily by GetAsset; null means not loaded yet or destroyed by
        /// MemoryUnload.
        /// </summary>
        public UnityEngine.Object loadObject;		// Instance-type load object
        /// <summary>
        /// Assigned when the bundle at assetBundlePath opens, and cleared by GetAsset once the
        /// asset has been loaded from it.
        /// </summary>
        public AssetBundle assetBundle;		// AssetBundle

        protected ResourceObject()	{ }

        public ResourceObject( string assetName, string assetType, string assetBundlePath, int assetBundleVersion ) {

            this.assetName = assetName;
            // Type.GetType resolves only assembly-qualified names or types in the calling or core
            // assembly; any other name leaves assetType null.
            this.assetType = Type.GetType(assetType);
            this.assetBundlePath = assetBundlePath;
            this.assetBundleVersion = assetBundleVersion;
        }
    }

    // Load the count of resources
    private uint loadingCount	= 0;
 
    // All information of AssetBundle
    private Dictionary<string, ResourceObject> resources = new Dictionary<string, ResourceObject>();

    private void ReadAssetInfoInFile( TextAsset textAsset ) {
    }

    /// <summary>
    /// statticAssetBundle路径，URL拼装AssetName
    /// </summary>
    /// <param name="abPath"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    private static string GetAssetBundlePathNAssetName( string abPath, string assetName ) {
        return abPath + "/" + assetName;
    }

    /// <summary>
    /// 利用资源的唯一路径和type组合成唯一的resourceKey
    /// </summary>
    /// <param name="abPathNAssetName"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private static string GetResourceKey( string abPathNAssetName, string type ) {
        // For example path "bundles/ui", asset "Button" and type "UnityEngine.GameObject" give
        // "bundles/ui/Button.UnityEngine.GameObject"; every lookup must build the key the same way
        // or it misses.
        return abPathNAssetName + "." + type;
    }

    /// <summary>
	/// Return Resource Loading
	/// </summary>
	/// <returns>
	/// Resource Loading Or Not
	/// </returns>
	public bool IsAssetLoadingAtMemory() {
		// Non-zero while any MemoryLoad request is still waiting for its NoticeAssetLoad callback.
		return loadingCount > 0 ? true : false;
	}

	/// <summary>
	/// 指定pathAndType是否加载结束
	/// </summary>
	public bool IsAssetLoadEnd(string assetPathNName, Type type) {

        // assetPathNName must already be joined as path + "/" + name, the way
        // GetAssetBundlePathNAssetName builds it.
        string resourceKey = GetResourceKey(assetPathNName, type.ToString());

        ResourceObject findRs = null;
        if (resources.TryGetValue(resourceKey, out findRs) == true) {
            // An entry counts as loaded only while loadObject is set, so an unknown key, a key
            // never loaded and a key unloaded by MemoryUnload all report false.
            return (null != findRs.loadObject) ? true : false;
        }

        return false;
    }

    /// <summary>
    /// 读取资源list
    /// </summary>
    /// <param name="textAsset">Text asset.</param>
    public void InitResourceManager( TextAsset textAsset ) {
        // Clearing first drops every previous entry, together with its loaded object and bundle
        // reference, so a re-initialisation never mixes old and new lists.
        resources.Clear();
        ReadAssetInfoInFile(textAsset);
    }
		
	/// <summary>
	/// Load URL, Version　by the path -> cache(asset bundle)
	/// </summary>
	/// <param name="abUrl">BundleURL</param>
	/// <param name="abVer">BundleVersion</param>
	/// <param name="assetName">Asset name</param>
	/// <param name="assetType">Type type.</param>
	public void MemoryLoad( string abUrl, int abVer, string assetName, Type assetType) {

        // NoticeAssetLoad is passed as the completion callback; it decrements loadingCount, which
        // balances the increment below.
        SingletonMono<AssetBundleManager>.Instance.CachingDownLoadAsset(abUrl, abVer, assetName, assetType, NoticeAssetLoad);
        
		++loadingCount;
	}

	/// <summary>
	/// Unload URL, Version　by the path -> cache(asset bundle)
	/// </summary>
	/// <param name="abUrl">BundleURL</param>
	/// <param name="assetName">Asset name</param>
	/// <param name="assetType">Type type.</param>
	public void MemoryUnload( string abUrl, string assetName, Type assetType) {

        string resourceKey = GetResourceKey(GetAssetBundlePathNAssetName(abUrl, assetName), assetType.ToString());

        if (resources.ContainsKey(resourceKey) == true) {
            ResourceObject rs = resources[resourceKey];

            // Shut down sources
            UnityEngine.Object obj = rs.loadObject;
            // Only the cached object is destroyed and the entry stays registered. If an earlier
            // GetAsset already cleared assetBundle, the bundle must be opened again before this
            // asset can be reloaded.
            UnityEngine.Object.Destroy(obj);
            rs.loadObject = null;	//set it to null
        }
    }

    /// <summary>
    /// 资源加载结束
    /// </summary>
    /// <param name="isSuccess">Is success.</param>
    /// <param name="obj">Object.</param>
    /// <param name="downLoadURL">Down load URL.</param>
    /// <param name="abversion">Abversion.</param>
    /// <param name="assetName">Asset name.</param>
    /// <param name="assetType">Asset type.</param>
    /// <param name="msg">Message.</param>
    public void NoticeAssetLoad( bool isSuccess, UnityEngine.Object obj, string downLoadURL, int? abversion, string assetName, Type assetType, string msg ) {

        // The key is rebuilt from the download URL and asset name, so it matches only if
        // MemoryLoad was given the same URL as the entry's bundle path.
        string resourceKey = GetResourceKey(GetAssetBundlePathNAssetName(downLoadURL, assetName), assetType.ToString());

        // The object is stored whether or not isSuccess is true, and results for keys not in
        // resources are dropped.
        if (resources.ContainsKey(resourceKey) == true) {
            resources[resourceKey].loadObject = obj;
        }

        // The counter drops on every callback, registered or not, so each MemoryLoad has to be
        // answered exactly once for the count to return to zero.
        --loadingCount;
    }

    /// <summary>
    /// Assetbundle加载结束
    /// </summary>
    /// <param name="isSuccess">Is success.</param>
    /// <param name="obj">Object.</param>
    /// <param name="downLoadURL">Down load URL.</param>
    /// <param name="abversion">Abversion.</param>
    /// <param name="assetName">Asset name.</param>
    /// <param name="assetType">Asset type.</param>
    /// <param name="msg">Message.</param>
    public void NoticeAssetBundleOpen(
        bool isSuccess,
        UnityEngine.Object obj,
        string downLoadURL,
        int? abversion,
        string assetName,
        Type assetType,
        string msg ) {
        // A failed open leaves every entry's assetBundle untouched.
        if (isSuccess == false) {
            return;
        }

        // One bundle can serve several entries, so every entry whose path matches the URL receives
        // the same AssetBundle.
        foreach (ResourceObject rs in resources.Values) {
            if (rs.assetBundlePath.CompareTo(downLoadURL) == 0) {
                rs.assetBundle = (AssetBundle)obj;  //加載したAssetBundleのオブジェクトを設定
                // A version mismatch is only logged and the bundle is still assigned; a null
                // abversion never equals an int, so it always logs.
                if (rs.assetBundleVersion != abversion) {
                    Debug.LogWarning("ResourceManager.NoticeAssetBundleOpen() / ResourceVer : " + rs.assetBundleVersion + "/AssetBundleVer" + abversion);
                }
            }
        }
    }

    /// <summary>
    /// 把Resource中的全部AssetBundle的打开
    /// </summary>
    public void AllOpenAssetBundle() {

        // Collapses the entries to one open request per bundle path at the highest version listed;
        // for example entries (ui,3), (ui,5) and (fx,1) open ui at 5 and fx at 1.
        Dictionary<string, int> listAssetBundleInfo = new Dictionary<string, int>();
        foreach (ResourceObject rs in resources.Values) {
            int findVal = 0;
            if (listAssetBundleInfo.TryGetValue(rs.assetBundlePath, out findVal) == true) {
                if (rs.assetBundleVersion > findVal) {
                    listAssetBundleInfo[rs.assetBundlePath] = rs.assetBundleVersion;
                }
            }
            else {
                listAssetBundleInfo.Add(rs.assetBundlePath, rs.assetBundleVersion);
            }
        }
        foreach (KeyValuePair<string, int> KV in listAssetBundleInfo) {
            SingletonMono<AssetBundleManager>.Instance.OpenAssetBundle(KV.Key, KV.Value, NoticeAssetBundleOpen);
        }
    }

    /// <summary>
    /// 把Resource中的全部AssetBundle的关闭
    /// </summary>
    public void AllCloseAssetBundle() {

        // Only bundles that some entry currently holds are closed, once per path, using the
        // version of the first entry seen for that path.
        Dictionary<string, int> listAssetBundleInfo = new Dictionary<string, int>();
        foreach (ResourceObject rs in resources.Values) {
            if (null == rs.assetBundle) {
                continue;
            }
            else if (listAssetBundleInfo.ContainsKey(rs.assetBundlePath) == true) {
                continue;
            }
            listAssetBundleInfo.Add(rs.assetBundlePath, rs.assetBundleVersion);
        }
        foreach (KeyValuePair<string, int> KV in listAssetBundleInfo) {
            SingletonMono<AssetBundleManager>.Instance.CloseAssetBundle(KV.Key, KV.Value, true);
        }
    }

	/// <summary>
    /// 返回Assetバンドル中指定的Asset
    /// </summary>
    /// <param name="assetPathNName">URLadd「/」+AssetName</param>
    /// <param name="type">Prefab</param>
    /// <returns>Object</returns>
    public UnityEngine.Object GetAsset( string assetPathNName, Type type ) {

        string resourceKey = GetResourceKey(assetPathNName, type.ToString());

        ResourceObject findRs = null;
        if (resources.TryGetValue(resourceKey, out findRs) == true) {
            if (null != findRs.loadObject) {
                // A cached object is never handed out directly; callers always get a new instance.
                return GameObject.Instantiate(findRs.loadObject);
            } else {
                if (null != findRs.assetBundle) {
                    // This is the first use after the bundle opened: the asset is loaded from the
                    // bundle and the result is cached.
                    findRs.loadObject = findRs.assetBundle.LoadAsset(findRs.assetName, findRs.assetType);
                    if (null != findRs.loadObject) {
                        findRs.assetBundle = null;
                        return GameObject.Instantiate(findRs.loadObject);
                    }
                }

                // Reached when the entry has neither a cached object nor a bundle, or when the
                // bundle lacks the asset; the method then returns null.
                Debug.LogError("Err ResourceManager.Load() / Unloaded loadObject & assetBundle. /  " + findRs.assetName + " / ");
            }

            return null;
        }

        // Keys that were never registered fall back to Unity's Resources folder, with
        // assetPathNName used as the resource path; this branch returns the asset itself, not a
        // clone.
        return Resources.Load(assetPathNName, type);
    }


    // Use this for initialization
    void Awake()
	{

    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
