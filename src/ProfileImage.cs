using UnityEngine;

/// <summary>
/// A profile picture with its frame on the shared HUD root, following this object. Without a HUD
/// root, the component removes itself.
/// </summary>
public class ProfileImage : MonoBehaviour
{
	private GameObject obj_;
	private UITexture uiTexture_;
	private UISprite uiSprite_;

	public UITexture uiTexture { get { return uiTexture_; } }
	public UISprite uiSprite { get { return uiSprite_; } }

	public void Init(GameObject uiTexturePrefab)
	{
		if (null == HUDRoot.go)
		{
			Destroy(this);
			return;
		}

		obj_ = NGUITools.AddChild(HUDRoot.go, uiTexturePrefab);
		uiTexture_ = obj_.GetComponentInChildren<UITexture>();
		uiSprite_ = obj_.GetComponentInChildren<UISprite>();
		obj_.AddComponent<UIFollowTarget>().target = transform;
	}

	private void OnDestroy()
	{
		if (null != obj_)
			Destroy(obj_);
	}
}
