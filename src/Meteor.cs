/*
 * Drops a meteor on a spawn point after a warning. CreateGimmick shows the warning and waits
 * _data.warningTime, then FallingMeteor sets state 1. Update runs the fall in state 1, plays the
 * impact once in state 2, and DestroyGimmick moves to state 3 and removes the object three seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class Meteor : Gimmick
{
		public GameObject	hitObj_;
		public GameObject	warningEffect_;	// 경고 이펙트.
		public AudioSource	audioSource_;
		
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
				
				// 첫 등장.
				warningEffect_.transform.position = _data.pos;
				StartCoroutine("ReadyMeteor");
		}
		
		private IEnumerator	ReadyMeteor()
		{
				// 경고만 해 주고 시간 지나면
				yield return new WaitForSeconds(_data.warningTime);
				
				// 메테오 낙하.
				FallingMeteor();
		}
		
		private void FallingMeteor()
		{
				gimmickObj_.SetActive(true);
				Vector3	pos = _data.pos;
				// The meteor starts 10 units above the spawn point, so at 15 units per second it
				// takes about 0.67 s to come down.
				pos.y += 10.0f;
				gimmickObj_.transform.position = pos;
				
				state = 1;
		}
	
		void	Update()
		{
				switch (state)
				{
				case 0:
					break;
				case 1:
					UpdatePosition();
					break;
				case 2:
					UpdateHit();
					break;
				}
		}
		
		private void UpdatePosition()
		{
				// 위치 갱신. 
				GameObject myPlayer = LevelManager.instance.GetMyPlayer();
				Vector3 targetPos = gimmickObj_.transform.position;
				float myPlayerDist = gimmickObj_.transform.position.y - myPlayer.transform.position.y;
				// A landing is judged against the player's height, not the ground. Once the meteor
				// is level with or below the player, a squared distance under 2.9 (about 1.7
				// units) counts as a player hit, and anything farther counts as a terrain hit.
				if (myPlayerDist <= 0)
				{
								if ((gimmickObj_.transform.position - myPlayer.transform.position).sqrMagnitude < 2.9f)
								{
												OnHitPlayer();				// 플레이어와 충돌. 
								}
								else
								{
												OnHitTerrain();				// 지형과 충돌. 
								}
				}
				else
				{
								if (isAudioPlayed_ == false && myPlayerDist <= 7.5f)
								{
												isAudioPlayed_ = true;
												AudioManager.PlaySFX(audioSource_);
								}
								// This is 0.25 units per frame scaled to 60 frames per second, so
								// the fall speed does not depend on the frame rate.
								targetPos.y -= 0.25f * Time.deltaTime * 60.0f;
								gimmickObj_.transform.position = targetPos;
								gimmickObj_.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0.2f, 0));
				}
		}
	
		private void UpdateHit()
		{
				gimmickObj_.SetActive(false);
				NgObject.RemoveAllChildObject(warningEffect_, true);
				hitObj_.SetActive(true);
				Vector3	pos = _data.pos;
				hitObj_.transform.position = pos;
				
				// DestroyGimmick sets state 3 before its first yield, so this block runs for one
				// frame only.
				StartCoroutine("DestroyGimmick");
		}

		private IEnumerator DestroyGimmick()
		{
				GimmickManager.instance.DestroyGimmick(this);
				state = 3;
		
				// 시간 딜레이를 준 후 기믹 삭제.
				yield return new WaitForSeconds(3.0f);
		
				Destroy(gameObject);
		}

		private void OnHitPlayer()
		{
				// The state changes before the invincibility check, so the impact still plays when
				// the player takes no damage.
				state = 2;
				AI myPlayerAI = LevelManager.instance.GetMyPlayerAI();
				if (myPlayerAI._buffManager.IsExist(BuffType.Invincible))
				{
								return;
				}
				myPlayerAI.HitMeteor();
		}
		
		private void OnHitTerrain()
		{
				state = 2;
		}
}
