/*
 * Runs one waterspout hazard. CreateGimmick picks a regen point and places the warning effect
 * there. After _data.warningTime seconds, ExplodeWater shows the spout, plays its sound, clears
 * the warning and tests the local player for a hit. The gimmick then unregisters from
 * GimmickManager, sets state 3 and destroys its own GameObject three seconds later.
 */
using System.Collections;
using UnityEngine;

public class Waterspout : Gimmick
{
    public GameObject warningEffect_;
    public AudioSource audioSource_;

    private GameObject CreateObject(GameObject prefab)
    {
        GameObject gameObject = Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
        gameObject.transform.parent = this.transform;
        gameObject.transform.localPosition = Vector3.zero;
        // The prefab's world rotation and scale become the spawned copy's local values under this
        // object.
        gameObject.transform.localRotation = prefab.gameObject.transform.rotation;
        gameObject.transform.localScale = prefab.gameObject.transform.localScale;
        return gameObject;
    }

    public override void CreateGimmick()
    {
        this._data.pos = this.GetGimmickRegenPoint();
        this.warningEffect_.transform.position = this._data.pos;
        this.StartCoroutine("ReadyGimmick");
    }

    private IEnumerator ReadyGimmick()
    {
        Waterspout waterspout = this;
        yield return new WaitForSeconds(waterspout._data.warningTime);
        waterspout.ExplodeWater();
    }

    private void ExplodeWater()
    {
        this.gimmickObj_.SetActive(true);
        AudioManager.PlaySFX(this.audioSource_);
        Vector3 position = this._data.pos;
        this.gimmickObj_.transform.position = position;
        this.state = 1;
        this.warningEffect_.SetActive(false);
        // Hiding and clearing the warning first means it never shows alongside the spout.
        NgObject.RemoveAllChildObject(this.warningEffect_, true);
        this.CheckHitAndStun();
        this.StartCoroutine("DestroyGimmick");
    }

    private IEnumerator DestroyGimmick()
    {
        Waterspout waterspout = this;
        // Unregistering happens before the three-second wait, while the spout stays visible until
        // Destroy.
        GimmickManager.instance.DestroyGimmick(waterspout);
        waterspout.state = 3;
        yield return new WaitForSeconds(3f);
        Object.Destroy(waterspout.gameObject);
    }

    private void CheckHitAndStun()
    {
        AI playerAi = LevelManager.instance.GetMyPlayerAI();
        // Invincible players are skipped entirely.
        if (playerAi._buffManager.IsExist(BuffType.Invincible))
            return;
        // A squared distance under 2 means within about 1.41 units, measured in 3D, so height
        // counts too.
        if ((playerAi.GetPosition() - this._data.pos).sqrMagnitude < 2f)
            playerAi.HitWaterSpout(this);
    }
}
