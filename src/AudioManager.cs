/*
 * Plays sound effects and background music through static methods and keeps two volumes. The
 * effect volume is mirrored into NGUI's sound volume, which each AudioSource-taking PlaySFX
 * overload checks before playing. The music volume goes to the AudioSource on the AudioManager
 * singleton, which PlayBGM adds on first use. Clips load from the asset bundle under sound/ or
 * sound/bgm/ with an .ogg suffix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : SingletonMono<AudioManager>
{
	private static float sfxVolume_;
	public static float sfxVolume
	{
		get 
		{
			return sfxVolume_;
		}
		set
		{
			sfxVolume_ = value;
			NGUITools.soundVolume = value;
		}
	}

	private static  float bgmVolume_;
	public static float bgmVolume
	{
		get
		{
			return bgmVolume_;
		}
		set
		{
			bgmVolume_ = value;
			
			AudioSource audioSource = SingletonMono<AudioManager>.Instance.GetComponent<AudioSource>();
			if(null != audioSource)
			{
				audioSource.volume = value;
			}
		}
	}
	
	public static void PlaySFX(AudioSource audioSource, AudioClip audioClip)
	{
		if(null == audioSource)
		{
			return;
		}
		
		if(null == audioClip)
		{
			return;
		}

		// A volume of 0 or below skips playback.
		if(NGUITools.soundVolume <= 0)
		{
			return;
		}
		
		audioSource.PlayOneShot(audioClip);
	}
	
	public static void PlaySFX(AudioSource audioSource, string audioName)
	{
		if(null == audioSource)
		{
			return;
		}
		
		if(string.IsNullOrEmpty(audioName))
		{
			return;
		}
		
		if(NGUITools.soundVolume <= 0)
		{
			return;
		}
		
		AudioClip audioClip = AssetBundleLoader.Load("sound/" + audioName + ".ogg", typeof(AudioClip)) as AudioClip;
		audioSource.PlayOneShot(audioClip);
	}
	
	public static void PlaySFX(AudioSource audioSource)
	{
		if(null == audioSource)
		{
			return;
		}

		if(NGUITools.soundVolume <= 0)
		{
			return;
		}
		audioSource.Play();
	}
	
	public static void PlaySFX(AudioClip audioClip)
	{
		// NGUITools.PlaySound plays the clip under NGUI's own volume; PlaySFX(string) without a
		// delay ends here.
		AudioSource audioSource = NGUITools.PlaySound(audioClip);
	}
	
	public static void PlaySFX(string audioName, float delay = 0f)
	{
		if(delay > 0f)
		{
			// A positive delay starts PlaySFXRoutine on the singleton by name. After the wait it
			// calls PlaySFX with the default delay of 0, so the sound plays at once.
			SingletonMono<AudioManager>.Instance.StartCoroutine("PlaySFXRoutine", new KeyValuePair<string,float>(audioName, delay));
		}
		else
		{
			AudioClip audioClip = AssetBundleLoader.Load("sound/" + audioName + ".ogg", typeof(AudioClip)) as AudioClip;
			PlaySFX(audioClip);
		}
	}
	
	IEnumerator PlaySFXRoutine(KeyValuePair<string,float> pair)
	{
		yield return new WaitForSeconds(pair.Value);
		AudioManager.PlaySFX(pair.Key);
	}
	
	public static void PlayBGM(string audioName, bool loop = true)
	{
		AudioClip audioClip = AssetBundleLoader.Load("sound/bgm/" + audioName + ".ogg", typeof(AudioClip)) as AudioClip;
		PlayBGM(audioClip, loop);
	}
	
	public static void PlayBGM(AudioClip audioClip, bool loop = true)
	{
		if(null == audioClip)
		{
			return;
		}
		
		AudioSource audioSource = SingletonMono<AudioManager>.Instance.GetComponent<AudioSource>();
		if(null == audioSource)
		{
			audioSource = SingletonMono<AudioManager>.Instance.gameObject.AddComponent<AudioSource>();
		}

        // If the same clip is already set, this returns early, so replaying the current track
        // neither restarts it nor changes its loop or volume.
        if (audioSource.clip == audioClip)
        {
            return;
        }

		audioSource.loop = loop;
		audioSource.volume = bgmVolume;
		
		audioSource.Stop();
		audioSource.clip = audioClip;
		audioSource.Play();
	}
	
	public static void StopBGM()
	{
		AudioSource audioSource = SingletonMono<AudioManager>.Instance.GetComponent<AudioSource>();
		if(null != audioSource)
		{
			audioSource.Stop();
		}
	}
}
