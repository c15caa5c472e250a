/*
 * Places a poison pool at a spawn point and grows it for three seconds, then removes it six
 * seconds after spawning. IsInRange reports whether the player is within the current radius.
 */
using UnityEngine;
using System.Collections;

public class PoisonPool : Gimmick
{
		public AudioSource	audioSource_;
		private float	remainTime;
		private float	radius = 0.6f;

		// ---------------------------------------
		// Desc : 기물 파괴시 기물 파편 등 생성 시킬 것.
		// ---------------------------------------
		private GameObject CreateObject(GameObject prefab)
		{
				// 기물 생성.
				GameObject pf = Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
				pf.transform.parent = transform;
				pf.transform.localPosition = Vector3.zero;			// 위치 지정.
				pf.transform.localRotation = prefab.transform.rotation;		// 각도 지정.
				pf.transform.localScale = prefab.transform.localScale;		// 스케일 지정.
		
				// 생성한 기물은 '반환'합니다.
				return pf;
		}

		public override void CreateGimmick()
		{
				// 등장 위치를 가져옴.
				_data.pos = GetGimmickRegenPoint();
				gimmickObj_.transform.position = _data.pos;

				remainTime = 0f;
		}

		private void Update()
		{
				remainTime += Time.deltaTime;

				if (state == 0)
				{
						if (remainTime >= 3f)
						{
								state = 1;
						}
						// The radius grows linearly from 0.6 to 2.0 at 3 s. For example, at 1.5 s
						// it is 0.6 + 0.7 = 1.3.
						radius = 0.6f + (remainTime / 3f * 1.4f);
						gimmickObj_.transform.localScale = new Vector3(radius, 1f, radius);
				}

				if (state != 3 && remainTime > 6f)
				{
					// DestroyGimmick sets state 3 before its first yield, so this starts only
					// once.
					StartCoroutine("DestroyGimmick");
				}
		}
		
		public override bool IsInRange()
		{
			if (state == 3) return false;

			AI myPlayerAI = LevelManager.instance.GetMyPlayerAI();
			// A squared distance is compared, so with radius 2 the player must be within 2 units,
			// counting height.
			return (myPlayerAI.GetPosition() - _data.pos).sqrMagnitude < radius * radius;
		}

		private IEnumerator DestroyGimmick()
		{
				remainTime = 0f;
				GimmickManager.instance.DestroyGimmick(this);
				state = 3;
				yield return new WaitForSeconds(3.0f);

				Destroy(gameObject);
		}
}
