using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// The tutorial prompt: one page per step of text/data/tutorial.txt (text "TUTORIAL&lt;step&gt;"), with an arrow.
/// The listener gets OnStepStart(TutorialData) once a page has appeared and OnStepEnd(TutorialData) when the player
/// taps it. A page that asks for no action then shows its next page to the same listener; action pages leave the
/// next one to the listener.
/// </summary>
public class TutorialUI : MonoBehaviour
{
	private static TutorialUI instance_;

	// The time a page takes to appear, in real time (a paused game still shows it); its step starts then.
	private const float APPEAR_TIME = 0.5f;

	public UILabel descLabel;
	public GameObject descBox;
	public GameObject arrow;
	public GameObject customPage;

	private TutorialData current_;
	private GameObject listener_;
	private bool inputLock_;
	private int rewardItem_;

	/// <summary>
	/// The prompt of the current scene (lobby_main and sceneBase hold one), else one made from its prefab.
	/// </summary>
	public static TutorialUI instance
	{
		get
		{
			if (null == instance_)
			{
				instance_ = GameObject.FindObjectOfType(typeof(TutorialUI)) as TutorialUI;
				if (null == instance_)
				{
					GameObject prefab = AssetBundleLoader.Load("ui/TutorialUI.prefab", typeof(GameObject)) as GameObject;
					GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					instance_ = go.GetComponent<TutorialUI>();
				}
			}
			return instance_;
		}
	}

	// Nothing shows until a step does.
	void Awake()
	{
		descBox.SetActive(false);
		arrow.SetActive(false);
		customPage.SetActive(false);
	}

	public static void Show(int step, GameObject listener)
	{
		instance.ShowStep(step, listener);
	}

	/// <summary>
	/// Takes the prompt away; the step waits for no tap any more.
	/// </summary>
	public static void Hide()
	{
		instance.current_ = null;
		instance.descBox.SetActive(false);
		instance.arrow.SetActive(false);
		instance.customPage.SetActive(false);
	}

	public static void HideDesc()
	{
		instance.descBox.SetActive(false);
	}

	/// <summary>
	/// Taps do nothing until the next page shows (a scripted action is playing).
	/// </summary>
	public static void InputLock()
	{
		instance.inputLock_ = true;
	}

	/// <summary>
	/// Points the arrow at a place on the screen (viewport 0..1) of the UI camera.
	/// </summary>
	public static void SetArrowPosition(Vector3 viewportPos)
	{
		instance.arrow.SetActive(true);
		instance.arrow.transform.position = NGUITools.FindCameraForLayer(10).ViewportToWorldPoint(viewportPos);
	}

	/// <summary>
	/// Points the arrow at a place in the world.
	/// </summary>
	public static void ShowArrow(Vector3 worldPos)
	{
		SetArrowPosition(Camera.main.WorldToViewportPoint(worldPos));
	}

	public static void ShowCustomPage()
	{
		instance.customPage.SetActive(true);
	}

	/// <summary>
	/// The coins of the last page that pays a reward.
	/// </summary>
	public int GetRewardItem()
	{
		return rewardItem_;
	}

	private void ShowStep(int step, GameObject listener)
	{
		TutorialData data = LoadData(step);
		current_ = data;
		listener_ = listener;
		inputLock_ = true;
		if (data.reward > 0)
			rewardItem_ = data.reward;

		descBox.SetActive(true);
		descLabel.text = Localization.Localize("TUTORIAL" + step);
		arrow.SetActive(false);
		customPage.SetActive(false);

		StopCoroutine("StartStep");
		StartCoroutine("StartStep", data);
	}

	// Taps count once the page is up.
	IEnumerator StartStep(TutorialData data)
	{
		float shown = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < shown + APPEAR_TIME)
			yield return null;
		if (current_ != data)
			yield break;

		inputLock_ = false;
		listener_.SendMessage("OnStepStart", data, SendMessageOptions.DontRequireReceiver);
	}

	// A tap on the prompt ends the step.
	private void OnClick()
	{
		if (null == current_ || inputLock_)
			return;

		TutorialData data = current_;
		current_ = null;
		descBox.SetActive(false);
		arrow.SetActive(false);
		customPage.SetActive(false);

		listener_.SendMessage("OnStepEnd", data, SendMessageOptions.DontRequireReceiver);

		// The listener may have shown another page already.
		if (null == current_ && data.action == TUTORIAL_TYPE.NONE && data.next != 0)
			ShowStep(data.next, listener_);
	}

	// A fresh copy each time: listeners may change it (MOVE_DRAG moves the target).
	private static TutorialData LoadData(int step)
	{
		TextAsset file = AssetBundleLoader.Load("text/data/tutorial.txt", typeof(TextAsset)) as TextAsset;

		TutorialData data = null;
		JsonReader reader = new JsonReader(file.text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				data = new TutorialData();
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				if (data.step == step)
					return data;
			}
			else if (JsonUtil.IsPropertyName(reader, "step"))
				data.step = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "action"))
				data.action = (TUTORIAL_TYPE)System.Enum.Parse(typeof(TUTORIAL_TYPE), JsonUtil.GetValue(reader));
			else if (JsonUtil.IsPropertyName(reader, "x"))
				data.target.x = JsonUtil.GetValueFloat(reader);
			else if (JsonUtil.IsPropertyName(reader, "y"))
				data.target.y = JsonUtil.GetValueFloat(reader);
			else if (JsonUtil.IsPropertyName(reader, "z"))
				data.target.z = JsonUtil.GetValueFloat(reader);
			else if (JsonUtil.IsPropertyName(reader, "next"))
				data.next = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "reward"))
				data.reward = JsonUtil.GetValueInt(reader);
		}
		return null;
	}
}
