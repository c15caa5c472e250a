/*
 * Singleton that spawns hazards from GimmickRegenData, tracks the live ones and applies their
 * effects to the local player every frame. AddGimmickList starts a delayed routine that spawns
 * once or in repeated waves. Each spawn loads a prefab by type, calls Init and adds the gimmick to
 * the list that Update scans. Gimmicks report their end through DestroyGimmick, which counts
 * non-looping ones and asks LevelRoundData for a new set once the round total is reached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GimmickManager : MonoBehaviour
{
	public static GimmickManager instance;
	List<Gimmick> GimmickList_;
	public GimmickCreateRange gimmickRange_;
	private NavMeshAgent navAgent;

	int gimmickCnt_;

	float poisonStayTime;
	
	float flameStayTime;
	
	//===================================================
	void Awake()
	{
		instance = this;

		GimmickList_ = new List<Gimmick> ();
		GimmickList_.Clear();

		// Spawn bounds are fixed to a 40 by 40 square around the origin. Gimmick reads them for
		// random points and its map check.
		gimmickRange_.maxX = 20f;
		gimmickRange_.maxZ = 20f;
		gimmickRange_.minX = -20f;
		gimmickRange_.minZ = -20f;
	}
	void  OnDestroy()
	{
		instance = null;
	}
	
	/// <summary>
	/// Clears only the tracking list and count; the gimmick objects are not destroyed here.
	/// </summary>
	public void	Reset()
	{
		gimmickCnt_ = 0;
		GimmickList_.Clear();
	}

	public void DestroyGimmick( Gimmick gimmick )
	{
		// Remove returns false for a gimmick already removed, so a repeated report is not counted
		// twice.
		if ( GimmickList_.Remove( gimmick ) == false )
		{
			return;
		}
		DestroyGimmick( gimmick._data );
	}
	public void DestroyGimmick( GimmickRegenData data )
	{
		// Looping gimmicks do not advance the count, but they still trigger the threshold check
		// below.
		if ( data.isLoop == false )
		{
			gimmickCnt_++;
		}

		if ( gimmickCnt_ >= LevelRoundData.instance.GetNonLoopGimmickCount() )
		{
			Reset();
			LevelRoundData.instance.RegenNonLoopGimmick();
		}
	}

	IEnumerator CreateGimmicks( GimmickRegenData data )
	{
		Vector3 playerpos = LevelManager.instance.GetMyPlayerAI().GetPosition();
		// Path mode picks one random index for a matching start and end point, then spawns copies
		// along the line, distance apart. Example: start z 0, end z 10, distance 3 spawns at 0, 3,
		// 6 and 9. At 12 the squared offset 144 exceeds 100 and the loop stops.
		if ( data.endPoint != null &&
		   data.endPoint.Count > 0 )
		{
			// The index is drawn from startPoint's count and reused for endPoint, so endPoint
			// needs at least as many entries.
			int index = UnityEngine.Random.Range( 0, data.startPoint.Count );
			GameObject startObj		= LevelRoundData.instance.GetGimmickPoint( data.startPoint[index] );
			GameObject endObj		= LevelRoundData.instance.GetGimmickPoint( data.endPoint[index] );
			Vector3 cur				= startObj.transform.position;
			Vector3 end				= endObj.transform.position;
			Vector3 origin			= cur;
			Vector3 dir				= end - cur;
			while ( dir.sqrMagnitude > ( origin - cur ).sqrMagnitude )
			{
				// Each copy gets its own clone, so per-copy positions leave the shared data
				// untouched.
				GimmickRegenData newData = ( GimmickRegenData )data.Clone();
				newData.pos	= origin;
				newData.pos.y = playerpos.y;
				CreateGimmick( newData );
				origin			= origin + ( dir.normalized * newData.distance );
				yield return new WaitForSeconds( CommonUtil.GetRandomValue( newData.intervalTime ) );

			}
		}
		else if ( data.maxCount >= 1 )
		{
			// Count mode spawns maxCount copies at the start point, or at the clone's own position
			// when the point is missing. A random interval separates spawns, with none after the
			// last.
			int iCount = 0;
			GameObject regenPoint = LevelRoundData.instance.GetGimmickPoint( data.startPoint );
			while ( iCount < data.maxCount )
			{
				GimmickRegenData newData = ( GimmickRegenData )data.Clone();
				if ( regenPoint != null )
				{
					newData.pos = regenPoint.transform.position;
					newData.pos.y = playerpos.y;
					CreateGimmick( newData );
				}
				else
				{
					CreateGimmick( newData );
				}

				iCount++;
				if ( iCount < data.maxCount )
				{
					yield return new WaitForSeconds( CommonUtil.GetRandomValue( data.intervalTime ) );
				}
			}
		}
		else
		{
			// Single mode writes the position into the passed data itself, not into a clone.
			GameObject regenPoint = LevelRoundData.instance.GetGimmickPoint( data.startPoint );
			if ( regenPoint != null )
			{
				data.pos = regenPoint.transform.position;
				data.pos.y = playerpos.y;
			}
			CreateGimmick( data );
		}
	}

	void	CreateGimmick( GimmickRegenData data )
	{
		// Every hazard type loads its prefab, instantiates it, calls Init, then joins the list
		// Update tests. Unmatched types spawn nothing.
		if ( data.type == GimmickType.Meteor )
		{
			GameObject prefabOriginal			= AssetBundleLoader.Load("etc/Meteor.prefab",typeof(GameObject)) as GameObject;
			GameObject newGimmick				= (GameObject)Instantiate( prefabOriginal );

			Meteor gimmick						= newGimmick.GetComponent<Meteor>();
			gimmick.Init( data );

			GimmickList_.Add( gimmick );
		}
		else if ( data.type == GimmickType.Waterspout ) 
		{
			GameObject prefabOriginal			= AssetBundleLoader.Load("etc/WaterSpout.prefab",typeof(GameObject)) as GameObject;
			GameObject newGimmick				= (GameObject)Instantiate( prefabOriginal );

			Waterspout gimmick						= newGimmick.GetComponent<Waterspout>();
			gimmick.Init( data );

			GimmickList_.Add( gimmick );
		}
		else if ( data.type == GimmickType.Slow )
		{			
			GameObject prefabOriginal			= AssetBundleLoader.Load("etc/SlowPool.prefab",typeof(GameObject)) as GameObject;
			GameObject newGimmick				= (GameObject)Instantiate( prefabOriginal );

			SlowPool gimmick					= newGimmick.GetComponent<SlowPool>();
			gimmick.Init( data );

			GimmickList_.Add( gimmick );
		}
		else if ( data.type == GimmickType.Poison )
		{
			GameObject prefabOriginal			= AssetBundleLoader.Load("etc/PoisonPool.prefab",typeof(GameObject)) as GameObject;
			GameObject newGimmick				= (GameObject)Instantiate( prefabOriginal );

			PoisonPool gimmick					= newGimmick.GetComponent<PoisonPool>();
			gimmick.Init( data );

			GimmickList_.Add( gimmick );
		
		}
		else if ( data.type == GimmickType.Flame )
		{
			GameObject prefabOriginal			= AssetBundleLoader.Load("etc/Flame.prefab", typeof(GameObject)) as GameObject;
			GameObject newGimmick				= (GameObject)Instantiate( prefabOriginal );

			Flame gimmick						= newGimmick.GetComponent<Flame>();
			gimmick.Init( data );

			GimmickList_.Add( gimmick );
		}
		else if ( data.type == GimmickType.GiftBox ) 
		{
			// A gift box is not tracked. It is placed and counted as finished at once, so the
			// round count still advances.
			GameObject originalPrefab			= AssetBundleLoader.Load("item/DroppedBox2.prefab",typeof(GameObject)) as GameObject;       
			GameObject item						= (GameObject)Instantiate(originalPrefab);
			item.transform.position             = data.pos; //위치 설정.
			item.SendMessage("SetStartPosition" ,	data.pos);
			item.SendMessage("SetDestination" ,		data.pos);
			
			DestroyGimmick( data );
		}
	}

	IEnumerator AddGimmickRoutine( GimmickRegenData data )
	{
		yield return new WaitForSeconds( CommonUtil.GetRandomValue( data.regenDelay ) );

		if ( data.isLoop == false )
		{
			if ( data.startPoint != null )
			{
				GameObject regenPoint = LevelRoundData.instance.GetGimmickPoint( data.startPoint );
				if ( regenPoint != null )
				{
					data.pos = regenPoint.transform.position;
				}
			}
			CreateGimmick( data );
		}
		else
		{
			int waveCount = 0;
			while ( LevelManager.instance.GetMyPlayerAI().IsDead() == false )
			{
				//i개 웨이브에 j초 간격으로 k초 쿨타임(웨이브 간격)으로 출현.
				yield return StartCoroutine( "CreateGimmicks", data );
				// Yielding on StartCoroutine waits for the whole wave before counting it. A
				// waveCount of 0 or less repeats waves until the player dies.
				if ( data.waveCount > 0 )
				{
					waveCount++;
					if ( waveCount >= data.waveCount )
					{
						break;
					}
				}
				yield return new WaitForSeconds( CommonUtil.GetRandomValue( data.waveCooltime ) );
			}
		}
	}
	public List<Gimmick> GetGimmickList()
	{
		return GimmickList_;
	}

	public void		AddGimmickList( GimmickRegenData data )
	{
		StartCoroutine( "AddGimmickRoutine", data );
	}

	public void		DestroyAllGimmick()
	{
		Reset();
		// Stopping by name affects only coroutines started by name, which is how both routines are
		// started here.
		StopCoroutine( "AddGimmickRoutine" );
		StopCoroutine( "CreateGimmicks" );
	}

	void	Update()
	{
		bool inSlow = false;
		bool inPoison = false;
		bool inFlame = false;
		AI player = LevelManager.instance.GetMyPlayerAI();
		if ( player == null )
		{
			return;
		}

		// An invincible player skips the whole update, including the speed reset, so the last
		// speed multiplier stays.
		if ( player._buffManager.IsExist( BuffType.Invincible ) )
		{
			return;
		}

		// Once one gimmick of a type hits, its flag skips further checks for that type, so
		// overlapping hazards of one type apply once.
		foreach ( Gimmick gimmick in GimmickList_ )
		{
			if ( gimmick._data.type == GimmickType.Slow && !inSlow )
			{
				if ( gimmick.IsInRange() )
				{
					inSlow = true;
				}
			}
			else if ( gimmick._data.type == GimmickType.Poison && !inPoison )
			{
				if ( gimmick.IsInRange() )
				{
					inPoison = true;
				}
			}
			else if ( gimmick._data.type == GimmickType.Flame && !inFlame )
			{
				if ( gimmick.IsInRange() )
				{
					inFlame = true;
				}
			}
		}

		if ( inSlow )
		{
			player.status.move_speed = 0.6f;
		}
		else
		{
			player.status.move_speed = 1.0f;
		}
		player.ResetSpeed();

		if ( inPoison )
		{
			// Poison deals 1.5 per 0.5 seconds inside, 3 HP per second. Leftover timer time is
			// kept after the player leaves.
			poisonStayTime += Time.deltaTime;
			if ( poisonStayTime >= 0.5f )
			{
				player.AddHP( -1.5f, false );
				poisonStayTime = 0.0f;
			}
		}

		if ( inFlame )
		{
			// Flame uses its own timer at 2.5 per tick, 5 HP per second.
			flameStayTime += Time.deltaTime;
			if ( flameStayTime >= 0.5f )
			{
				player.AddHP( -2.5f, false );
				flameStayTime = 0.0f;
			}
		}
	}
}
