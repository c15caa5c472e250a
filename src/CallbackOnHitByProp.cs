using UnityEngine;

// Called by a boss prop (BossAttackProp) when it hits its target, with the attack's animation name.
public delegate void CallbackOnHitByProp(string aniName, GameObject target);
