/*
 * A blocking progress overlay that is kept alive across scene loads. It is shown and hidden
 * through a lazily built singleton and disables collision on other UI cameras while visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressUI : MonoBehaviour {
	private static ProgressUI instance_ = null;
	/// <summary>
	/// Static and filled by the instance getter from the first child UICamera, so Show and Hide
	/// work only after instance has been read.
	/// </summary>
	private static UICamera rootCamera_ = null;
	private List<UICamera> cameraList_ = new List<UICamera>();

	// Use this for initialization
	void Start () {
	}
	
	public static bool IsVisible() {
		// Checking instance_ rather than reading instance means asking about visibility never
		// loads or creates the overlay.
		if (null == instance_) return false;
		
		return rootCamera_.gameObject.activeSelf;
	}
	
	public void Show() {
		if (rootCamera_.gameObject.activeSelf) return;
		
		EnableCollision(false);
		
		rootCamera_.gameObject.SetActive(true);
	}
	
	public void Hide() {
		if (rootCamera_.gameObject.activeSelf == false) return;
		
		EnableCollision(true);
		
		rootCamera_.gameObject.SetActive(false);
	}
		
	private void EnableCollision(bool enable) {
		if (enable == false) {
			cameraList_.Clear();
			
			//활성화되어 있는 camera는 collision을 비활성화.
			UICamera[] cameras = GameObject.FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in cameras) {
				if (camera == rootCamera_) {
					continue;
				}
			
				if (camera.IsCollisionEnabled()) {
					camera.EnableCollision(false);
					cameraList_.Add(camera);
				}
			}
		} else {
			foreach (UICamera camera in cameraList_) {
				if (null != camera) {
					camera.EnableCollision(true);
				}
			}
		}
	}

	public static ProgressUI instance {
		get {
			if (null == instance_) {
				instance_ = GameObject.FindObjectOfType(typeof(ProgressUI)) as ProgressUI;
				if (null == instance_) {
					GameObject prefab = AssetBundleLoader.Load("ui/ProgressUI.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					// A freshly instantiated prefab gets a ProgressUI component added rather than
					// looked up.
					instance_ = go.AddComponent<ProgressUI>();
				}
				rootCamera_ = instance_.gameObject.GetComponentInChildren<UICamera>();
				rootCamera_.gameObject.SetActive(false);
				// Keeps the overlay object and its camera through scene loads, so the cached
				// static references stay valid.
				GameObject.DontDestroyOnLoad(instance_.gameObject);
			}
			return instance_;
		}
	}
}
