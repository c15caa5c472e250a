/*
 * Plays sound clips for comma-separated signal ids through the object's AudioSource. Each id is
 * checked against every soundList entry, so all entries sharing an id play. Entries whose play
 * type does not fit the AI among the parent's children are skipped. Clips load from the asset
 * bundle on first use and are cached on their entry.
 */
using UnityEngine;

[System.Serializable]
public class SoundData
{
	public string id;
	public string audioName;
	public EffectPlayType playType;

    /// <summary>
    /// Filled the first time the entry plays and reused afterwards.
    /// </summary>
    [HideInInspector]
    public AudioClip audioClip_ = null;
}

public class SoundController : MonoBehaviour {
	
    public SoundData[] soundList;

    AI        ai_     = null;
    AudioSource audioSource_ = null;

    void Start()
    {
        audioSource_ = gameObject.GetComponent<AudioSource>();
    }

    public void OnSignal( string signalParam )
	{
        // An empty list returns before splitting.
        if ( soundList.Length == 0 ) return;

        string[] delimit = { "," };
        string[] effectList = signalParam.Split(delimit, System.StringSplitOptions.RemoveEmptyEntries);

		for( int i = 0 ; i < effectList.Length ; ++i )
		{
			foreach( SoundData sound in soundList )
			{
				if( effectList[i] == sound.id )
				{
					if( false == CheckPlayType( sound.playType ) )				continue;

                    if ( null == sound.audioClip_ )
                    {
                        sound.audioClip_ = AssetBundleLoader.Load( "sound/" + sound.audioName + ".ogg", typeof(AudioClip)) as AudioClip;
                    }

                    AudioManager.PlaySFX(audioSource_, sound.audioClip_);

				}
			}
		}
	}

	bool CheckPlayType(EffectPlayType playType)
	{
        if ( null == ai_ )
        {
            ai_ = transform.parent.gameObject.GetComponentInChildren<AI>();
        }

		switch( playType )
		{
		case EffectPlayType.Player:
			return ai_.IsPlayer();
			
		case EffectPlayType.Mob:
			return ai_.IsMob();
			
		case EffectPlayType.PlayerAndMob:
			return ai_.IsCharacter();
		}
		
		// Any other play type plays for every kind of AI.
		return true;
	}	
}
