/*
 * Shows the player's cash, coin and friendship totals in the shop screen. While the screen is
 * enabled, it also refreshes the key countdown and gauge once a second, and it redraws the totals
 * whenever a UI_UPDATE event fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopMain : MonoBehaviour {

	public UILabel keyLabel;
	public UILabel cashLabel;
	public UILabel coinLabel;
	public UILabel friendPointLabel;
	public UIImageGauge keyGauge;

	void Awake(){
		// The shop object is registered with the lobby scene only when a lobby instance exists, so
		// the screen also works without one.
		if (null != LobbySceneBase.instance) {
			LobbySceneBase.instance.shopMain = gameObject;
		}
	}

	// Use this for initialization
	void Start () {
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, gameObject, "UpdateUI");
	}

	void OnEnable(){
		// The coroutine is started by name, so StopCoroutine with the same name in OnDisable can
		// end it.
		StartCoroutine("UpdateTime");
		UpdateUI();
	}

	void OnDisable(){
		StopCoroutine("UpdateTime");
	}

	void UpdateUI(){
		UserData data = UserManager.instance.myUser;
		cashLabel.text = string.Format("{0:#,###0}", data.cash);
		coinLabel.text = string.Format("{0:#,###0}", data.coin);
		friendPointLabel.text = data.friendship + "/1000";
	}

	IEnumerator UpdateTime(){
		while (true) {
			int resetTime = TimerManager.instance.UpdateLifeChargeTimer();
			// A nonzero timer means a key is recharging, so the countdown is shown. At zero the
			// label shows MAX at 5 lives, or "x N" below that.
			if (0 != resetTime) {
				keyLabel.text = TimerManager.GetTimeString(resetTime);
			} else {
				if (UserManager.instance.myUser.life == 5) {
					keyLabel.text = "MAX";
				} else {
					keyLabel.text = "x " + UserManager.instance.myUser.life;
				}
			}
			keyGauge.SetCount(UserManager.instance.myUser.life);

			yield return new WaitForSeconds(1.0f);
		}
	}

}
