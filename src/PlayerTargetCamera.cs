/*
 * Makes the main camera follow a target. It blends between the main camera's pose and the sub
 * camera's pose by camDelta_, which ZoomIn and ZoomOut animate. The first target assignment
 * records both poses, the target's start position and optional x/z limits. LateUpdate then adds
 * the target's clamped movement on top of the blended pose.
 */
using UnityEngine;
using System.Collections;

public class PlayerTargetCamera : MonoBehaviour
{
		public GameObject _mainCamera;	// 메인 카메라.
		public GameObject _subCamera;	// 서브 카메라.

		private GameObject targetObject_;	// 타겟으로 잡은 오브젝트.
		private Vector3 mainPos_;			// 메인의 위치.
		private Vector3 subPos_;			// 서브의 위치.
		private Quaternion mainRot_;		// 메인의 회전.
		private Quaternion subRot_;		// 서브의 회전.
		private Vector3 initialTargetPos_;	// 최초의 타겟 위치.
		private bool isBoundsExist_;		// 바운드가 존재하는지.
		private Vector4 bounds_;			// 카메라 이동 제한 범위. 좌 우 위 아래 순서.
		private float camDelta_;			// 카메라 델타값.
		static public PlayerTargetCamera instance;
		
		private void Awake()
		{
				instance = this;
				_subCamera.gameObject.SetActive(false);
		}


		private void OnDestroy()
		{
				instance = null;
		}

		/// <summary>
		/// 플레이어 오브젝트를 가져온다.
		/// 플레이어가 지정되면 카메라의 위치를 갱신한다.
		/// </summary>
		/// <value>The target object.</value>
		public GameObject	targetObject
		{
				get { return targetObject_; }
				set
				{
						// Only the first target, or one set after a reset to null, records the
						// baseline. The snapshot reads the cameras wherever they are at that
						// moment.
						if (null == targetObject_)
						{
								mainPos_ = _mainCamera.transform.position;
								subPos_ = _subCamera.transform.position;
								mainRot_ = _mainCamera.transform.rotation;
								subRot_ = _subCamera.transform.rotation;
								if (value != null) initialTargetPos_ = value.transform.position;

								// 바운드 갱신.
								isBoundsExist_ = false;
								GameObject cameraRangeObject = GameObject.Find("CameraRange");
								if (null != cameraRangeObject)
								{
										MeshRenderer meshRenderer = cameraRangeObject.GetComponent<MeshRenderer>();
										Bounds bounds = meshRenderer.bounds;
										bounds_ = new Vector4(bounds.center.x - bounds.extents.x, bounds.center.x + bounds.extents.x,
										                      bounds.center.z - bounds.extents.z, bounds.center.z + bounds.extents.z);
										// Hiding the range object also stops GameObject.Find from
										// returning it later, because Find skips inactive objects.
										// bounds_ holds x min, x max, z min and z max.
										cameraRangeObject.SetActive(false);
										isBoundsExist_ = true;
								}
						}
						targetObject_ = value;
				}
		}

		private void LateUpdate()
		{
			if (null == targetObject) return;

			// The target's position is clamped but its start position is not. For example, a
			// target moving from (0,0,0) to (5,0,3) with x limited to 4 shifts the camera by
			// (4,0,3).
			_mainCamera.transform.position = Vector3.Lerp(mainPos_, subPos_, camDelta_) + (GetTargetPosition() - initialTargetPos_);
			_mainCamera.transform.rotation = Quaternion.Slerp(mainRot_, subRot_, camDelta_);
		}

		/// <summary>
		/// 타겟물의 자리.
		/// </summary>
		/// <returns>The target position.</returns>
		private Vector3 GetTargetPosition()
		{
				Vector3 position = targetObject.transform.position;

				if (isBoundsExist_)
				{
						position.x = Mathf.Clamp(position.x, bounds_.x , bounds_.y);
						position.z = Mathf.Clamp(position.z, bounds_.z , bounds_.w);
				}

				return position;
		}

		// 카메라 확대.
		public void ZoomIn()
		{
				// Stopping the running coroutine first keeps two coroutines from pushing camDelta_
				// in opposite directions.
				StopCoroutine("UpdateDelta");
				StartCoroutine("UpdateDelta", 1f);
		}

		// 카메라 축소.
		public void ZoomOut()
		{
				StopCoroutine("UpdateDelta");
				StartCoroutine("UpdateDelta", 0f);
		}

		private IEnumerator UpdateDelta(float to)
		{
				if (to > camDelta_)
				{
						while (to > camDelta_)
						{
								// camDelta_ changes at 4 per second, so a full zoom takes about
								// 0.25 s. The last step can overshoot, and the assignment after
								// the loops corrects it.
								camDelta_ += Time.deltaTime * 4;
								yield return 0;
						}
				}
				else
				{
						while (to < camDelta_)
						{
								camDelta_ -= Time.deltaTime * 4;
								yield return 0;
						}
				}
		
				camDelta_ = to;
		}

		public void	ShakeCamera()
		{
				ShakeCamera shake = _mainCamera.GetComponentInChildren<ShakeCamera>();
				if (shake)
				{
						shake.DoShake();
				}
		}
}
