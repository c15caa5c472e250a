/*
 * PvP bootstrap. It runs the same frame-rate, timeout and keep-alive setup as LevelBase, then
 * fills the local team and the remote opponent's team into SharedData slots. It always adds
 * LevelManager_PvP. The time scale reset and the delayed mission alarm match the single-player
 * bootstrap.
 */
using UnityEngine;
using System.Collections;

public class LevelBase_pvp : MonoBehaviour
{
	public int testStageIndex = 100;
	
	public GameObject regenEffectPrefab;

	public CharacterDataTool testPlayer1;
	public CharacterDataTool testPlayer2;
	public CharacterDataTool testPlayer3;

	public CharacterDataTool testEnemy1;
	public CharacterDataTool testEnemy2;
	public CharacterDataTool testEnemy3;

	public NormalItemSet normalItem;
	public RandomItemSet ramdomItem;


	public static LevelBase_pvp instance;
	
	void  Awake()
	{
		instance = this;

		ConfigUI.instance.ResetFrameRate();

		TimeoutObject.Install();

		GameObject[] objList = (GameObject[])Object.FindObjectsOfType( typeof( GameObject ) );
		
		for ( int i = 0; i < objList.Length; i++ )
		{
			if ( objList[i].transform.parent == null )
			{
				DontDestroyOnLoad( objList[i] );
			}
		}

		int slotIndex1 = 0;
		int slotIndex2 = 0;
		SharedData.myCsn = UserManager.instance.myUser.csn;

		slotIndex1 = 0;
		// Here the main character also takes a pvp slot, and each nonzero csn takes the next free
		// slot. With csn 5, slot2csn 0 and slot3csn 9, pvpSlot 0 gets 5 and pvpSlot 1 gets 9.
		if ( UserManager.instance.myUser.csn  > 0 )
		{
			bool found = SharedData.pvpSlot[slotIndex1++].SetValue( UserManager.instance.myUser.csn );
			
			SharedData.AddCharacter( UserManager.instance.GetCharCsn( UserManager.instance.myUser.csn ) );
		}

		if ( UserManager.instance.myUser.slot2csn > 0 )
		{
			bool found = SharedData.pvpSlot[slotIndex1++].SetValue( UserManager.instance.myUser.slot2csn );
			
			SharedData.AddCharacter( UserManager.instance.GetCharCsn( UserManager.instance.myUser.slot2csn ) );
		}
		
		if ( UserManager.instance.myUser.slot3csn > 0 )
		{
			bool found = SharedData.pvpSlot[slotIndex1].SetValue( UserManager.instance.myUser.slot3csn );
			
			SharedData.AddCharacter( UserManager.instance.GetCharCsn( UserManager.instance.myUser.slot3csn ) );
		}




		slotIndex2 = 0;
		// The opponent's team comes from remote_userinfo and fills enemySlot and the enemy list
		// the same compacted way.
		if ( UserManager.instance.remote_userinfo.csn  > 0 )
		{
			bool found = SharedData.enemySlot[slotIndex2++].SetValue( UserManager.instance.remote_userinfo.csn );
			
			SharedData.AddEnemy( UserManager.instance.GetEnemyCharCsn( UserManager.instance.remote_userinfo.csn ) );
		}
		
		if ( UserManager.instance.remote_userinfo.slot2csn > 0 )
		{
			bool found = SharedData.enemySlot[slotIndex2++].SetValue( UserManager.instance.remote_userinfo.slot2csn );
			
			SharedData.AddEnemy( UserManager.instance.GetEnemyCharCsn( UserManager.instance.remote_userinfo.slot2csn ) );
		}
		
		if ( UserManager.instance.remote_userinfo.slot3csn > 0 )
		{
			bool found = SharedData.enemySlot[slotIndex2].SetValue( UserManager.instance.remote_userinfo.slot3csn );
			
			SharedData.AddEnemy( UserManager.instance.GetEnemyCharCsn( UserManager.instance.remote_userinfo.slot3csn ) );
		}

		// The manager is added last, so slots and character lists are filled before its Awake
		// runs.
		LevelManager_PvP mgrPvp = gameObject.AddComponent<LevelManager_PvP>();
	}
	
	void  OnDestroy()
	{
		Time.timeScale = 1.0f;
	}

	void Start()
	{
		StartCoroutine("CheckMissionAlarm");
	}
	
	void  Update()
	{
	}
	
	IEnumerator CheckMissionAlarm()
	{
		yield return new WaitForSeconds( 3.0f );
		
		MissionManager.CheckAlarm();
	}
}
