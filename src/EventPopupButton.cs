/*
 * Cycles a label through event titles from EventPopupManager, advancing every _changeDuration
 * seconds and wrapping back to the first. A click uses the current index to fill the info view: it
 * shows the event's text when it has no webUrl, and otherwise downloads an image from the patch
 * version path. CloseGuide swaps the placeholder texture back in and hides the info camera.
 */
using UnityEngine;
using System.Collections;

public class EventPopupButton : MonoBehaviour
{
	public UILabel _labelEventTitle;
	public float _changeDuration = 1.0f;

	private int _currentTitleIndex = 0;
	private EventPopupData[] _eventPopupData;

	public UICamera eventInfoCamera;
	public UITexture texture;
	public UILabel eventInfoTextLabel;

	public int CurrentTitleIndex
	{
		get { return _currentTitleIndex; }
	}

	// Use this for initialization
	void OnEnable()
	{
		// The index is not reset on enable, so cycling resumes at the title last shown.
		StartCoroutine(ChangeEventTileRoutine());
	}

	IEnumerator ChangeEventTileRoutine()
	{
		_eventPopupData = Singleton<EventPopupManager>.Instance.GetEventPopupData();
		if(_eventPopupData == null) yield break;

		while(true)
		{
			_labelEventTitle.text = _eventPopupData[_currentTitleIndex].title;

			yield return new WaitForSeconds(_changeDuration);

			// With three entries the index runs 0, 1, 2, 0, and so on.
			_currentTitleIndex = _currentTitleIndex + 1;
			if(_currentTitleIndex >= _eventPopupData.Length)
			{
				_currentTitleIndex = 0;
			}

			yield return WaitForSecondsCache.zero;
		}
	}

	IEnumerator LoadTexture(string url)
	{
		// The placeholder stays invisible at alpha 0 until the download finishes.
		texture.mainTexture = AssetBundleLoader.instance.iconNoneTexture;
		texture.alpha = 0.0f;

		WWW www = new WWW(PatchSystem.GetVersionPath() + url);
		yield return www;
		CommonUtil.SetTexture(texture, www.texture);
		
		texture.alpha = 1.0f;
	}

	void ClickEventInfo()
	{
		EventPopupData[] popupInfos = Singleton<EventPopupManager>.Instance.GetEventPopupData();		
		int index = CurrentTitleIndex;

		eventInfoCamera.gameObject.SetActive(true);

		// An empty webUrl marks a text-only event.
		if(true == string.IsNullOrEmpty(popupInfos[index].webUrl))
		{
			eventInfoTextLabel.gameObject.SetActive(true);
			texture.gameObject.SetActive(false);

			eventInfoTextLabel.text = popupInfos[index].text;

			return;
		}

		eventInfoTextLabel.gameObject.SetActive(false);
		texture.gameObject.SetActive(true);

		// StopCoroutine with a string only stops coroutines started by name, so a second click
		// cancels the earlier download before its texture could replace the new one.
		StopCoroutine("LoadTexture");
		StartCoroutine("LoadTexture",("ui/" + popupInfos[index].webUrl));
	}

	void CloseGuide()
	{
		texture.mainTexture = AssetBundleLoader.instance.iconNoneTexture;
		eventInfoCamera.gameObject.SetActive(false);
	}
}
