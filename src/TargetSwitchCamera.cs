/*
 * Positions Camera.main every LateUpdate by blending a main and a sub camera pose captured in
 * InitTarget, then shifting it by how far a computed focus point has moved from the first target's
 * position. The focus blends the target, an optional switch object and a zoom-out point over the
 * living AIs, and the zoom amount chooses between the two poses. SwitchTarget and ResetTarget
 * start coroutines that ramp switchDelta_ and camDelta_ at 2 per second. When a switch finishes,
 * the switch object becomes the target. InitTarget must run first, because LateUpdate does nothing
 * while targetObject is null.
 */
using System.Collections;
using UnityEngine;

public class TargetSwitchCamera : MonoBehaviour
{
    /// <summary>
    /// Starts at 1 and is eased inside GetZoomOutPosition: 0 selects the main camera pose and 1 the
    /// sub camera pose.
    /// </summary>
    private float zoomDelta_ = 1.0f;
    public Camera mainCamera;
    public Camera subCamera;
    private GameObject targetObject_;
    private GameObject switchObject_;
    private Vector3 mainPos_;
    private Vector3 subPos_;
    private Quaternion mainRot_;
    private Quaternion subRot_;
    private Vector3 initialTargetPos_;
    private Vector3 centerPos_;
    private bool isBoundsExist_;
    /// <summary>
    /// Packed as (minX, maxX, minZ, maxZ), so y and w hold the maximum x and maximum z, not y
    /// values.
    /// </summary>
    private Vector4 bounds_;
    /// <summary>
    /// 1 means the camera follows the zoom-out point and 0 means it frames the target/switch blend;
    /// UpdateDelta ramps it.
    /// </summary>
    private float camDelta_;
    /// <summary>
    /// Stays exactly 1 while no switch is running, and SwitchTarget's guard depends on that exact
    /// value.
    /// </summary>
    private float switchDelta_;
    public static TargetSwitchCamera instance;

    private void Awake()
    {
        TargetSwitchCamera.instance = this;
        this.subCamera.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        TargetSwitchCamera.instance = null;
    }

    public GameObject targetObject
    {
        get
        {
            return this.targetObject_;
        }
        set
        {
            this.targetObject_ = value;
        }
    }

    public GameObject switchObject
    {
        get
        {
            return this.switchObject_;
        }
        set
        {
            this.switchObject_ = value;
        }
    }

    private void LateUpdate()
    {
        if (null == this.targetObject)
            return;
        // GetZoomOutPosition is called twice here, so its MoveTowards steps run twice per frame.
        // With camDelta_ 1, the focus is the zoom-out point and zoomDelta_ 0.5 puts the pose
        // halfway between main and sub. With camDelta_ 0, the pose is the main one and the focus
        // is the target/switch blend.
        Camera.main.transform.position = Vector3.Lerp(this.mainPos_, this.subPos_, this.zoomDelta_ * this.camDelta_) + (Vector3.Lerp(Vector3.Lerp(Vector3.Lerp(this.GetTargetPosition(), this.GetSwitchPosition(), this.switchDelta_), this.GetZoomOutPosition(), this.camDelta_), this.GetZoomOutPosition(), this.zoomDelta_ * this.camDelta_) - this.initialTargetPos_);
        Camera.main.transform.rotation = Quaternion.Slerp(this.mainRot_, this.subRot_, this.zoomDelta_ * this.camDelta_);
    }

    public void InitTarget(GameObject target)
    {
        this.initialTargetPos_ = target.transform.position;
        this.mainPos_ = this.mainCamera.transform.position;
        this.subPos_ = this.subCamera.transform.position;
        this.mainRot_ = this.mainCamera.transform.rotation;
        this.subRot_ = this.subCamera.transform.rotation;
        this.isBoundsExist_ = false;
        // GameObject.Find returns only active objects, and the object is hidden below, so a later
        // InitTarget call leaves the bounds off.
        GameObject gameObject = GameObject.Find("CameraRange");
        if (null != gameObject)
        {
            MeshRenderer component = gameObject.GetComponent<MeshRenderer>();
            Bounds bounds = component.bounds;
            this.bounds_ = new Vector4(bounds.center.x - bounds.extents.x, bounds.center.x + bounds.extents.x, bounds.center.z - bounds.extents.z, bounds.center.z + bounds.extents.z);
            gameObject.SetActive(false);
            this.isBoundsExist_ = true;
        }
        this.targetObject = target;
        this.centerPos_ = this.GetCenterPosition();
        this.switchObject = null;
        // The main camera starts at the sub pose position; LateUpdate then overwrites
        // Camera.main's position from the stored poses.
        this.mainCamera.transform.position = this.subPos_;
        this.camDelta_ = 1f;
        this.switchDelta_ = 1f;
    }

    private Vector3 GetTargetPosition()
    {
        Vector3 position = this.targetObject.transform.position;
        if (this.isBoundsExist_)
        {
            position.x = Mathf.Clamp(position.x, bounds_.x, bounds_.y);
            position.z = Mathf.Clamp(position.z, bounds_.z, bounds_.w);
        }
        return position;
    }

    private Vector3 GetSwitchPosition()
    {
        // With no switch object, the result matches GetTargetPosition, so the switch blend has no
        // effect.
        var ret = this.switchObject == null ? this.targetObject.transform.position : this.switchObject.transform.position;
        if (this.isBoundsExist_)
        {
            ret.x = Mathf.Clamp(ret.x, bounds_.x, bounds_.y);
            ret.z = Mathf.Clamp(ret.z, bounds_.z, bounds_.w);
        }
        return ret;
    }

    private Vector3 GetCenterPosition()
    {
        AI[] pvPaiList = LevelManager.instance.GetPvPAIList();
        AI[] enemyAiList = LevelManager.instance.GetEnemyAIList();
        AI[] aiArray = new AI[pvPaiList.Length + enemyAiList.Length];
        pvPaiList.CopyTo(aiArray, 0);
        enemyAiList.CopyTo(aiArray, pvPaiList.Length);
        // These seeds cap the extremes: if every AI is dead, the midpoint is 0. A lone AI at x =
        // 150 gives max 150 and min 100, so the center is 125.
        float num1 = -100f;
        float num2 = 100f;
        float num3 = -100f;
        float num4 = 100f;
        foreach (AI ai in aiArray)
        {
            if (!ai.IsDead())
            {
                num1 = Mathf.Max(num1, ai.GetPosition().x);
                num2 = Mathf.Min(num2, ai.GetPosition().x);
                num3 = Mathf.Max(num3, ai.GetPosition().z);
                num4 = Mathf.Min(num4, ai.GetPosition().z);
            }
        }
        // Only the height comes from the first PvP AI, so that list must not be empty.
        Vector3 position = pvPaiList[0].GetPosition();
        position.x = (num1 + num2) * 0.5f;
        position.z = (num3 + num4) * 0.5f;
        return position;
    }

    private Vector3 GetZoomOutPosition()
    {
        AI[] pvPaiList = LevelManager.instance.GetPvPAIList();
        AI[] enemyAiList = LevelManager.instance.GetEnemyAIList();
        AI[] aiArray = new AI[pvPaiList.Length + enemyAiList.Length];
        pvPaiList.CopyTo(aiArray, 0);
        enemyAiList.CopyTo(aiArray, pvPaiList.Length);
        float num1 = -100f;
        float num2 = 100f;
        float num3 = -100f;
        float num4 = 100f;
        foreach (AI ai in aiArray)
        {
            if (!ai.IsDead())
            {
                num1 = Mathf.Max(num1, ai.GetPosition().x);
                num2 = Mathf.Min(num2, ai.GetPosition().x);
                num3 = Mathf.Max(num3, ai.GetPosition().z);
                num4 = Mathf.Min(num4, ai.GetPosition().z);
            }
        }
        float num5 = num1 - num2;
        float num6 = num3 - num4;
        float num7 = Mathf.Sqrt(num5 * num5 + num6 * num6);
        // The diagonal spread d maps to (d − 10) / 5: d = 10 gives 0 and d = 12.5 gives 0.5. The
        // value moves at most 0.5 per second. When every AI is dead, d is about 282.8, so the
        // value heads to 1.
        this.zoomDelta_ = Mathf.MoveTowards(this.zoomDelta_, (num7 - 10f) / 5f, Time.deltaTime * 0.5f);
        this.zoomDelta_ = Mathf.Clamp(this.zoomDelta_, 0.0f, 1f);
        // The center follows the live midpoint at 2 units per second instead of jumping there.
        this.centerPos_.x = Mathf.MoveTowards(this.centerPos_.x, (num1 + num2) * 0.5f, Time.deltaTime * 2f);
        this.centerPos_.z = Mathf.MoveTowards(this.centerPos_.z, (num3 + num4) * 0.5f, Time.deltaTime * 2f);
        if (this.isBoundsExist_)
        {
            this.centerPos_.x = Mathf.Clamp(this.centerPos_.x, this.bounds_.x, this.bounds_.y);
            this.centerPos_.z = Mathf.Clamp(this.centerPos_.z, this.bounds_.z, this.bounds_.w);
        }
        // At zoomDelta_ 1 this returns initialTargetPos_, which makes the offset in LateUpdate
        // zero and leaves the camera exactly at the sub pose.
        return Vector3.Lerp(this.centerPos_, this.initialTargetPos_, this.zoomDelta_);
    }

    public void SwitchTarget(GameObject switchObj_)
    {
        // Requests made while a switch is ramping are dropped.
        if (this.switchDelta_ != 1.0f)
            return;
        this.switchObject = switchObj_;
        // The coroutines are started by string name, so these string-based StopCoroutine calls can
        // cancel them before a restart.
        this.StopCoroutine("UpdateSwitchDelta");
        this.StartCoroutine("UpdateSwitchDelta", 1f);
        this.StopCoroutine("UpdateDelta");
        this.StartCoroutine("UpdateDelta", 0.0f);
    }

    public void ResetTarget()
    {
        // After a finished switch, switchObject still equals the new target, so this clears it and
        // ramps camDelta_ back to 1.
        if (this.switchObject == null)
            return;
        this.switchObject = null;
        this.StopCoroutine("UpdateDelta");
        this.StartCoroutine("UpdateDelta", 1f);
    }

    private IEnumerator UpdateDelta(float to)
    {
        TargetSwitchCamera targetSwitchCamera = this;
        if (to > targetSwitchCamera.camDelta_)
        {
            while (to > targetSwitchCamera.camDelta_)
            {
                // At 2 per second, a full 0-to-1 ramp takes about half a second; yield return 0
                // waits one frame.
                targetSwitchCamera.camDelta_ += Time.deltaTime * 2f;
                yield return 0;
            }
        }
        else
        {
            while (to < targetSwitchCamera.camDelta_)
            {
                targetSwitchCamera.camDelta_ -= Time.deltaTime * 2f;
                yield return 0;
            }
        }
        // The loop can overshoot, so the value is snapped to the exact target.
        targetSwitchCamera.camDelta_ = to;
    }

    private IEnumerator UpdateSwitchDelta(float to)
    {
        TargetSwitchCamera targetSwitchCamera = this;
        // Each switch restarts from 0, so the focus begins at the current target.
        targetSwitchCamera.switchDelta_ = 0.0f;
        while (to > targetSwitchCamera.switchDelta_)
        {
            targetSwitchCamera.switchDelta_ += Time.deltaTime * 2f;
            yield return 0;
        }
        while (to < targetSwitchCamera.switchDelta_)
        {
            targetSwitchCamera.switchDelta_ -= Time.deltaTime * 2f;
            yield return 0;
        }
        // Snapping to exactly 1 lets SwitchTarget accept the next switch.
        targetSwitchCamera.switchDelta_ = to;
        if (targetSwitchCamera.switchObject != null)
            targetSwitchCamera.targetObject = targetSwitchCamera.switchObject;
    }
}
