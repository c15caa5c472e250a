/*
 * Scene bootstrap for non-PvP-scene modes. Awake registers the instance, resets frame rate and
 * installs the timeout object. It keeps every root object alive across loads, copies the local
 * user's characters into SharedData and adds the level manager for tutorial or the current game
 * mode. OnDestroy restores normal time scale, and Start raises mission alarms after 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class LevelBase : MonoBehaviour
{
	public int testStageIndex = 10101;

	public GameObject regenEffectPrefab;

	public CharacterDataTool testPlayer;
	public CharacterDataTool testParty1;
	public CharacterDataTool testParty2;
	public UserData testFriend;

	public NormalItemSet normalItem;
	public RandomItemSet ramdomItem;
	public float AddSpeedInterval = 10.0f;
	public float AddSpeed = 1.0f;
	public float MaxSpeed = 10.0f;
	public int MeteorDamage = 30;

	public static LevelBase instance;

	void  Awake()
	{
		instance = this;
		
		ConfigUI.instance.ResetFrameRate();

		TimeoutObject.Install();

		GameObject[] objList = (GameObject[])Object.FindObjectsOfType( typeof( GameObject ) );
		
		for ( int i = 0; i < objList.Length; i++ )
		{
			// Only root objects are marked, since children follow their root; this object is
			// included.
			if ( objList[i].transform.parent == null )
			{
				DontDestroyOnLoad( objList[i] );
			}
		}

		int slotIndex = 0;

		SharedData.myCsn = UserManager.instance.myUser.csn;

		SharedData.AddCharacter( UserManager.instance.GetCharCsn( UserManager.instance.myUser.csn ) );

		// Companion slots fill in order without gaps. With slot2csn 0 and slot3csn 7, slot 0
		// receives 7; with both set, slot3 goes to slot 1.
		slotIndex = 0;
		if ( UserManager.instance.myUser.slot2csn > 0 )
		{
			bool found = SharedData.slot[slotIndex++].SetValue( UserManager.instance.myUser.slot2csn );
			
			SharedData.AddCharacter( UserManager.instance.GetCharCsn( UserManager.instance.myUser.slot2csn ) );
		}

		if ( UserManager.instance.myUser.slot3csn > 0 )
		{
			bool found = SharedData.slot[slotIndex].SetValue( UserManager.instance.myUser.slot3csn );
			
			SharedData.AddCharacter( UserManager.instance.GetCharCsn( UserManager.instance.myUser.slot3csn ) );
		}

		if ( SharedData.IsTutorial() == true )
		{
			LevelManager_Tutorial mgrTutorial = gameObject.AddComponent<LevelManager_Tutorial>();
		}
		else
		{
			// Normal and Hell share LevelManager. Any mode other than these, PvP and Boss gets the
			// survivor manager.
			if ( SharedData.GetGameMode() == GameMode.Normal ||
				 SharedData.GetGameMode() == GameMode.Hell )
			{
				LevelManager mgr = gameObject.AddComponent<LevelManager>();
			}
			else if ( SharedData.GetGameMode() == GameMode.PvP )
			{
				LevelManager_PvP mgrPvp = gameObject.AddComponent<LevelManager_PvP>();
			}
			else if ( SharedData.GetGameMode() == GameMode.Boss )
			{
				LevelManager_Boss mgrb = gameObject.AddComponent<LevelManager_Boss>();
			}
			else
			{
				LevelManager_Survivor mgr = gameObject.AddComponent<LevelManager_Survivor>();
			}
		}
	}

	void  OnDestroy()
	{
		// Time scale is global, so it is set back to 1 when this level object goes away.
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
