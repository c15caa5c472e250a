/*
 * Scales up the root bone of the first child skinned mesh whose root bone name contains "Prop",
 * using the same scale on all axes. LateUpdate writes the scale again every frame, after animation
 * has run.
 */
using UnityEngine;

public class WeaponScaler : MonoBehaviour
{
  public float scale = 1.5f;

  private Vector3 localScale_;
  private Transform rootBone_;

  #region MONOBEHAVIOUR
  //------------------------------------------------------------------------------
  // MONOBEHAVIOUR
  //------------------------------------------------------------------------------
  void Start()
  {
    SkinnedMeshRenderer[] smrs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
    for (int i = 0; i < smrs.Length; ++i)
    {
      if (smrs[i].rootBone.name.Contains("Prop"))
      {
        rootBone_ = smrs[i].rootBone;
        localScale_ = new Vector3(scale, scale, scale);
        break;
      }
    }
  }
  void LateUpdate()
  {
    if (null == rootBone_)
      return;

    rootBone_.localScale = localScale_;
  }

  #endregion MONOBEHAVIOUR

}
