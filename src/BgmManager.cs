/*
 * Maps each BgmIndex to a music file and loads it from the asset bundle under sound/bgm/.
 */
using UnityEngine;

public class BgmManager
{
	/// <summary>
	/// The enum value is cast to an index into this array, so both lists must stay in the same
	/// order.
	/// </summary>
	static readonly string[] _bgmPath = 
	{
		"stage_bgm_nature.ogg",
		"stage_bgm_swamp.ogg",
		"stage_bgm_dark.ogg",
		"stage_bgm_fire.ogg",
		"stage_bgm_star.ogg",
		"stage_bgm_hell.ogg",
		"stage_bgm_BOSS.ogg",
		"Stage_BGM_PongPongPong.ogg",
		"stage_bgm_battle.ogg",
		"stage_bgm_PVP.ogg",
		"Stage_BGM_VSBoss.ogg",
	};
	public enum BgmIndex
	{
		Nature = 0,       
		Swamp = 1,        
		Dark = 2,         
		Fire = 3,         
		Star = 4,         
		Hero = 5,      
		StageBoss = 6,
		Event = 7,
		Battle = 8,
		PVP = 9,
		VSBoss = 10,
	}
	
	public static AudioClip GetBgmClip(BgmIndex bgmIdx)
	{
		return AssetBundleLoader.Load("sound/bgm/" + _bgmPath[(int)bgmIdx], typeof(AudioClip)) as AudioClip;
	}
}
