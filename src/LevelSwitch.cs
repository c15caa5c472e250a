/*
 * Keeps a switch inactive until it is opened. Awake caches the child collider, effect and
 * animation, disables the collider and sets the effect's local height to 0.2. OpenSwitch
 * re-enables the collider and plays the effect, plus an "open" clip when one exists.
 */
using UnityEngine;

public class LevelSwitch : MonoBehaviour {
    SphereCollider collider_;
    Animation      animation_;
    CustomEffectComponent effect_;

    void Awake()
    {
        collider_ = GetComponentInChildren<SphereCollider>();
        collider_.enabled = false;
        effect_ = GetComponentInChildren<CustomEffectComponent>();
        Vector3 effectPos = effect_.transform.localPosition;
        effectPos.y = 0.2f;
        effect_.transform.localPosition = effectPos;
        animation_ = GetComponentInChildren<Animation>();
    }

    void OpenSwitch()
    {
        collider_.enabled = true;

        if (null != animation_)
        {
            if (null != animation_["open"])
                animation_.Play("open");
        }
        effect_.Play();
    }
}
