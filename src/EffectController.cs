/*
 * Plays and stops visual effects and sound clips on a character in response to comma-separated
 * signal strings. OnSignal splits the string into ids; the first time an id is played, InitTable
 * builds per-id lists of effect instances and audio clips. It draws them from a shared list loaded
 * once from Resources plus this component's own effectList, filtered by the character's AI play
 * type. Later signals reuse those instances: playing restarts them and plays the clips through the
 * object's AudioSource, and stopping halts them. The AI reference is looked up lazily among the
 * parent's children and is used by both the play-type checks and the position calculation.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectController : MonoBehaviour {

    /// <summary>
    /// Pairs an instantiated effect object with the EffectData it came from, so PlayEffect can
    /// reposition it from the data.
    /// </summary>
    public struct sEffectPair
    {
        public GameObject obj;
        public EffectData data;
    }

    /// <summary>
    /// Static, so it is shared by every controller and loaded by the first Awake only.
    /// </summary>
    static CommonEffect commonEffect_ = null;
    /// <summary>
    /// Per-object definitions, searched after the common ones in InitTable.
    /// </summary>
    public EffectData[] effectList = null;

    /// <summary>
    /// Resolved on first use by CheckPlayType or GetPosition.
    /// </summary>
    AI              ai_              = null;
    /// <summary>
    /// Keyed by effect id, and one id can hold several entries. A key exists only once an effect
    /// object was added for it, so ids whose entries have no prefab go through InitTable again on
    /// every play.
    /// </summary>
    MultiMap<sEffectPair> effectTable_     = null;
    MultiMap<AudioClip>   audioTable_      = null;
    AudioSource audioSource_ = null;


    void Awake()
    {
        if ( null == commonEffect_ )
        {
            // Loads the prefab at "ai/common_effect" and keeps its CommonEffect component.
            GameObject effectObject = (Resources.Load("ai/common_effect", typeof(GameObject)) as GameObject);
            commonEffect_ = effectObject.GetComponent<CommonEffect>();
        }
    }

    /// <summary>
    /// The tables are created on the first enable and kept afterwards, so a re-enabled object reuses
    /// its effect instances.
    /// </summary>
    void OnEnable()
    {
        if ( null == effectTable_ ) effectTable_ = new MultiMap<sEffectPair>();
        if ( null == audioTable_ )  audioTable_  = new MultiMap<AudioClip>();
    }

    void Start()
    {
        // Replaces any tables made in OnEnable with new empty ones, so entries added before Start
        // are dropped.
        effectTable_ = new MultiMap<sEffectPair>();
        audioTable_  = new MultiMap<AudioClip>();
        // AudioSource that every clip of this controller is played through.
        audioSource_ = gameObject.GetComponent<AudioSource>();
    }

    public void OnSignal( string signalParam, bool play)
    {
        string[] delimit = { "," };
        // For example, "fire,,smoke" gives the ids "fire" and "smoke", because empty entries are
        // removed.
        string[] effectList = signalParam.Split(delimit, System.StringSplitOptions.RemoveEmptyEntries);

        for ( int i = 0; i < effectList.Length; ++i )
        {
            if ( false == effectTable_.ContainsKey(effectList[i]) )
            {
                // Stopping an id that was never played creates nothing.
                if ( false == play ) continue;

                InitTable( effectList[i] );
            }

            PlayEffectList( effectList[i], play );
            // Sounds are only triggered on play; stopping leaves clips already playing alone.
            if ( play ) PlayAudioList( effectList[i] );
        }
    }

    /// <summary>
    /// Common entries are added before the object's own entries, so for a shared id both sets are
    /// kept and the common ones come first. Each matching entry with a prefab creates its instance
    /// now.
    /// </summary>
    void InitTable(string id)
    {
        foreach ( EffectData eff in commonEffect_.effectList )
        {
            if ( eff.id != id )             continue;
            if ( false == CheckPlayType(eff.playType ) ) continue;

            if ( eff.prefab != null )
            {
                EffectController.sEffectPair pair;
                pair.data = eff;
                pair.obj = CreateEffectObject(eff);

                effectTable_.Add( eff.id, pair );
            }
            if ( false == string.IsNullOrEmpty(eff.audioName) )
            {
                // Clips come from the asset bundle at "sound/<audioName>.ogg"; a clip that fails
                // to load is left out of the table.
                AudioClip clip = AssetBundleLoader.Load( "sound/" + eff.audioName + ".ogg", typeof(AudioClip)) as AudioClip;
                if ( null != clip )
                {
                    audioTable_.Add(eff.id, clip);
                }
            }
        }

        // Same steps as the common list, applied to this object's own definitions.
        foreach ( EffectData eff in effectList )
        {
            if ( eff.id != id )             continue;
            
            if ( false == CheckPlayType(eff.playType) )                continue;
            
            if ( eff.prefab != null )
            {
                EffectController.sEffectPair pair;
                pair.data = eff;
                pair.obj = CreateEffectObject(eff);
                
                effectTable_.Add( eff.id, pair );
            }
            if ( false == string.IsNullOrEmpty(eff.audioName) )
            {
                AudioClip clip = AssetBundleLoader.Load( "sound/" + eff.audioName + ".ogg", typeof(AudioClip)) as AudioClip;
                if ( null != clip )
                {
                    audioTable_.Add(eff.id, clip);
                }
            }
        }
    }

    void PlayEffectList(string id, bool play)
    {
        List<sEffectPair> effectList = effectTable_[id];

        foreach ( sEffectPair pair in effectList )
        {
            if ( play )
            {
                PlayEffect(pair);
            }
            else
            {
                // Stop passes only the object; playing also needs the data for repositioning.
                StopEffect( pair.obj );
            }
        }
    }

    void PlayAudioList(string id)
    {
        List<AudioClip> audioList = audioTable_[id];
        foreach ( AudioClip clip in audioList )
        {
            AudioManager.PlaySFX( audioSource_, clip );
        }
    }

    /// <summary>
    /// Player, Mob and PlayerAndMob map to queries on the AI; every other play type passes. The
    /// parent must have an AI in its children.
    /// </summary>
    bool CheckPlayType(EffectPlayType playType)
    {
        if ( null == ai_ )
        {
            ai_ = transform.parent.gameObject.GetComponentInChildren<AI>();
        }

        switch ( playType )
        {
        case EffectPlayType.Player:                 return ai_.IsPlayer();
        case EffectPlayType.Mob:                    return ai_.IsMob();
        case EffectPlayType.PlayerAndMob:           return ai_.IsCharacter();
        }

        return true;
    }
    GameObject CreateEffectObject(EffectData effect)
    {
        GameObject instance;

        // Non-legacy prefabs are wrapped in a new object whose CustomEffectComponent holds the
        // prefab and a 0.1 delay.
        if (!IsLegacyEffect (effect.prefab))
        {
            GameObject obj = new GameObject ("effectInstance");
            CustomEffectComponent comp = obj.AddComponent<CustomEffectComponent> ();

            comp.prefab = effect.prefab;
            comp.delay = 0.1f;

            instance = comp.gameObject;

            // Only following effects are parented here; others are placed in world space by
            // PlayEffect.
            if (effect.follow) {
                instance.transform.parent = GetParentTransform (effect);
            }

            Vector3 pos = GetPosition (effect);

            instance.transform.localPosition = pos;
            instance.transform.localRotation = Quaternion.Euler (effect.rot);
            instance.transform.localScale = effect.prefab.transform.localScale;
        }
        else 
        {

            // Legacy effects are spawned at the origin and always parented, so the offsets below
            // are relative to the parent.
            instance = Spawner.Spawn (effect.prefab, Vector3.zero, Quaternion.identity);
            instance.transform.parent = GetParentTransform (effect);

            Vector3 pos = GetPosition (effect);

            // Particle systems take only the offset; other objects add the prefab's own position
            // to it and copy its scale.
            if (instance.particleSystem != null)
                instance.transform.localPosition = pos;
            else {
                instance.transform.localPosition = effect.prefab.transform.position + pos;
                instance.transform.localScale = effect.prefab.transform.localScale;
            }
            instance.transform.localRotation = Quaternion.Euler (effect.rot)
                * effect.prefab.transform.rotation;
        }

        return instance;
    }
    Transform GetParentTransform(EffectData effect)
    {
        // An empty node name, or one not found under the parent, falls back to the parent itself.
        if ( string.IsNullOrEmpty(effect.parentNode) )
        {
            return transform.parent;
        }

        Transform myTransform = FindTransformByName(transform.parent, effect.parentNode);
        if ( null != myTransform )
        {
            return myTransform;
        }

        return transform.parent;
    }
    /// <summary>
    /// Checks all direct children before recursing into each child in turn, so a direct child named
    /// "hand" wins over a deeper "hand". The transform t itself is never matched.
    /// </summary>
    Transform FindTransformByName( Transform t, string name)
    {
        int childCount = t.childCount;
        if ( childCount == 0 ) return null;

        for ( int i = 0; i < childCount; ++i )
        {
            if ( t.GetChild(i).name == name )
            {
                return t.GetChild(i);
            }
        }

        for ( int i = 0; i < childCount; ++i )
        {
            Transform myTransform = FindTransformByName( t.GetChild(i), name);
            if ( null != myTransform )
            {
                return myTransform;
            }
        }

        return null;
    }
    bool IsLegacyEffect(GameObject prefab)
    {
        // Legacy means having a particle system or animation without an NcCurveAnimation; anything
        // else takes the custom-component path.
        if (prefab.particleSystem != null || prefab.animation != null) {
            if (prefab.GetComponent<NcCurveAnimation> () == null)
                return true;
            else
                return false;
        }
        return false;
    }

    /// <summary>
    /// With pos (0, 0.2, 0) and an AI height of 2, Center gives (0, 1.2, 0), Top gives (0, 2.2, 0),
    /// and any other base returns pos unchanged.
    /// </summary>
    Vector3 GetPosition(EffectData effect)
    {
        if ( null == ai_ )
        {
            ai_ = transform.parent.gameObject.GetComponentInChildren<AI>();
        }

        switch ( effect.baseY )
        {
        case EffectBaseY.Center:                    return new Vector3(effect.pos.x, effect.pos.y + ai_.GetHeight()*0.5f, effect.pos.z);
        case EffectBaseY.Top:                       return new Vector3(effect.pos.x, effect.pos.y + ai_.GetHeight(), effect.pos.z);
        }

        return effect.pos;
    }

    void PlayEffect(sEffectPair pair)
    {

        if ( null == pair.obj ) return;

        CustomEffectComponent comp = pair.obj.GetComponent<CustomEffectComponent>();
        if ( null != comp )
        {
            // 커스텀 컴포넌트를 사용하고 있는 오브젝트인 경우.
            if ( false == pair.data.follow )
            {
                // 따라가지 않는 이미터인 경우 위치를 잡아줘야 함
                Vector3 temp = ai_.GetRootGameObject().transform.rotation * GetPosition(pair.data) + ai_.GetRootGameObject().transform.position;
                comp.gameObject.transform.localPosition = temp;
                comp.gameObject.transform.localRotation = Quaternion.Euler(pair.data.rot) * pair.data.prefab.transform.rotation * ai_.GetRootGameObject().transform.rotation;
            }
            comp.Play();
        }
        else if ( null != pair.obj.particleSystem )
        {
            pair.obj.particleSystem.Play();
        }
        else if ( null != pair.obj.animation )
        {
            // Rewinding makes a replay start from the first frame instead of resuming.
            pair.obj.animation.Rewind();
            pair.obj.animation.Play();
        }
    }        
    void StopEffect(GameObject effectObject)
    {
        if ( null == effectObject ) return;

        CustomEffectComponent comp = effectObject.GetComponent<CustomEffectComponent>();
        if ( null != comp ) 
        {
            comp.Stop();
        }
        else if ( null != effectObject.particleSystem )
        {
            effectObject.particleSystem.Stop();
            // Clearing removes live particles so the next play starts empty.
            effectObject.particleSystem.Clear();
        }
        else if ( null != effectObject.animation )
        {
            effectObject.animation.Stop();
        }
    }
}
