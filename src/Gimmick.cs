/*
 * Base behaviour for a spawned hazard. Init stores the spawn data, lets the subclass place itself
 * through CreateGimmick, and only then sets state to 0. Any state a subclass coroutine sets before
 * its first yield is therefore overwritten. GetGimmickRegenPoint picks a spawn position from a
 * configured point or the player, optionally randomised inside the manager's bounds.
 */
using UnityEngine;

public class Gimmick : MonoBehaviour
{
	public GimmickRegenData _data;
	protected int state;
	public GameObject gimmickObj_;
	protected bool isAudioPlayed_;

	public virtual void Init( GimmickRegenData data )
	{
		_data			= data;
		CreateGimmick();
		state			= 0;
	}
	
	public virtual void CreateGimmick()
	{

	}

	protected Vector3	GetGimmickRegenPoint()
	{
		GameObject mySelf =	LevelManager.instance.GetMyPlayer();
		Vector3 playerPos = mySelf.transform.position;
		Vector3 point;
		// With a start point, the stored position is used at the player's height. Otherwise the
		// player's own position is the base.
		if ( _data.startPoint != null )
		{
			point = _data.pos;
			point.y = playerPos.y;
		}
		else
		{
			point = playerPos;
		}
		Vector3 regenPos;
		if ( _data.isRandom )
		{
			NavMeshHit hit;
			int iCount = 0;
			// distT drops by 0.1 per attempt, so after about 15 attempts the loop gives up and the
			// base point is used. Slow and Poison start at 3.0 and get about 30 attempts.
			float distT = 1.5f;
			if ( _data.type == GimmickType.Slow || _data.type == GimmickType.Poison )
			{
				distT = 3.0f;
			}
			bool dist_Isvalid = true;
			do
			{
				// A distance of 0 picks anywhere in the manager's range. Otherwise the point lies
				// within that radius of the base.
				if ( _data.distance == 0 )
				{
					regenPos = GetRandomPosition();
				}
				else
				{
					regenPos = GetRandomPosition( point, _data.distance );
				}

				regenPos.y = playerPos.y;
				iCount++;

				if ( NavMesh.FindClosestEdge( regenPos, out hit, NavMesh.AllAreas ) )
				{
					if ( ( regenPos - hit.position ).sqrMagnitude > distT * distT )
					{
						dist_Isvalid = false;
					}
					else
					{
						dist_Isvalid = true;
					}
				}

				distT -= 0.1f;
				if ( distT <= 0.0f )
				{
					break;
				}
			}
			while ( !IsInMapSize( regenPos ) || !NavMesh.SamplePosition( regenPos, out hit, 0.0f, 1 ) || dist_Isvalid == true );

			if ( distT <= 0.0f )
			{
				regenPos = point;
			}
		}
		else
		{
			regenPos = point;
		}

		return regenPos;
	}

	private Vector3 GetRandomPosition()
	{	
		return new Vector3( Random.Range( GimmickManager.instance.gimmickRange_.minX, GimmickManager.instance.gimmickRange_.maxX ), 
							0.0f, 
							Random.Range( GimmickManager.instance.gimmickRange_.minZ, GimmickManager.instance.gimmickRange_.maxZ ) );
	}

	private Vector3 GetRandomPosition( Vector3 pos_, float dist_ )
	{
		// insideUnitCircle is 2D, so its y becomes the z offset and the point stays on the
		// horizontal plane.
		Vector3 circle = Random.insideUnitCircle;
		Vector3 targetOffset = new Vector3( circle.x, 0, circle.y );
		return pos_ + targetOffset * dist_;
	}

	private bool IsInMapSize( Vector3 pos )
	{
		return ( pos.x >= GimmickManager.instance.gimmickRange_.minX && 
				 pos.x <= GimmickManager.instance.gimmickRange_.maxX &&
				 pos.z >= GimmickManager.instance.gimmickRange_.minZ &&
				 pos.z <= GimmickManager.instance.gimmickRange_.maxZ );
	}

	public virtual bool IsInRange()
	{
		return true;
	}
}
