// The prefab map: every prefab path the game's code loads (AssetBundleLoader.Load, which falls back to
// Resources.Load, and Resources.Load itself), built as the prefab holds it: the component the code looks for, its
// wired fields (Engine.Build) and the inspector values the code needs (buttons' messages, arrays it indexes,
// children placed under the camera that shows them).
using System;
using StandIn;
using UnityEngine;

public static class Prefabs
{
	public static void Register()
	{
		Engine.Prefabs["ui/PopupUI.prefab"] = Popup;
		Engine.Prefabs["ui/ProgressUI.prefab"] = Progress;
		Engine.Prefabs["ui/ConfigUI.prefab"] = Config;
		Engine.Prefabs["ui/TutorialUI.prefab"] = () => Engine.Build("TutorialUI", typeof(TutorialUI));
	}

	// The dialog: its label and buttons are shown by its camera; each button sends its onPress* to the dialog
	// (the extra buttons take the cancel path). The cancel button sits right of the centre: OK goes left of it.
	static GameObject Popup()
	{
		GameObject go = Engine.Build("PopupUI", typeof(PopupUI));
		PopupUI popup = go.GetComponent<PopupUI>();
		GameObject view = popup.rootCamera.gameObject;
		Under(view, popup.msgLabel.gameObject);
		Button(view, popup.okButton, "onPressOk", go);
		Button(view, popup.cancelButton, "onPressCancel", go).transform.localPosition = new Vector3(120f, 0f, 0f);
		Button(view, popup.characterButton, "onPressCharacter", go);
		Button(view, popup.messageButton, "onPressMessage", go);
		Button(view, popup.pvpButton, "onPressPvp", go);
		Button(view, popup.survivorButton, "onPressCancel", go);
		Button(view, popup.reviewButton, "onPressCancel", go);
		return go;
	}

	// The loading overlay: only a camera; the code adds ProgressUI itself.
	static GameObject Progress()
	{
		GameObject go = new GameObject("ProgressUI");
		Under(go, Engine.Build("rootCamera", typeof(UICamera)));
		return go;
	}

	// The settings screen: tabs (OnSelectTab 1..3), the game and sound option panels with their radio groups
	// (checkbox i sends its panel's OnSelect*(i + 1)), and a close button.
	static GameObject Config()
	{
		GameObject go = Engine.Build("ConfigUI", typeof(ConfigUI));
		ConfigUI config = go.GetComponent<ConfigUI>();
		GameObject view = config.rootCamera.gameObject;
		Under(view, config.gameOptionPanel);
		Under(view, config.soundOptionPanel);
		Under(view, config.infoPanel);
		Radio(view, "tab", 3, go, "OnSelectTab");
		GameOptionPanel game = config.gameOptionPanel.AddComponent<GameOptionPanel>();
		game.frameBoxes = Radio(config.gameOptionPanel, "frame", 3, config.gameOptionPanel, "OnSelectFrame");
		game.qualityBoxes = Radio(config.gameOptionPanel, "quality", 3, config.gameOptionPanel, "OnSelectQuality");
		game.vibrationBoxes = Radio(config.gameOptionPanel, "vibration", 2, config.gameOptionPanel, "OnSelectVibration");
		game.autoScreenOffBoxes = Radio(config.gameOptionPanel, "autoScreenOff", 2, config.gameOptionPanel, "OnSelectAutoScreenOff");
		game.pictureBoxes = Radio(config.gameOptionPanel, "picture", 2, config.gameOptionPanel, "OnSelectShowPicture");
		game.autoCounterAttackBoxes = Radio(config.gameOptionPanel, "autoCounterAttack", 2, config.gameOptionPanel, "OnSelectAutoCounterAttack");
		game.kakaoMsgBoxes = Radio(config.gameOptionPanel, "kakaoMsg", 2, config.gameOptionPanel, "OnSelectKakaoMessage");
		SoundOptionPanel sound = config.soundOptionPanel.AddComponent<SoundOptionPanel>();
		sound.bgmBoxes = Radio(config.soundOptionPanel, "bgm", 2, config.soundOptionPanel, "OnSelectBGM");
		sound.sfxBoxes = Radio(config.soundOptionPanel, "sfx", 2, config.soundOptionPanel, "OnSelectSFX");
		GameObject close = Child(view, "closeButton");
		close.AddComponent<ClickToOpenPanel>().closeObjectList = new GameObject[] { go };
		return go;
	}

	// A radio group: checkbox i sends method(i + 1) to listener when it is checked.
	static UICheckbox[] Radio(GameObject parent, string name, int count, GameObject listener, string method)
	{
		GameObject group = Child(parent, name);
		UICheckbox[] boxes = new UICheckbox[count];
		for (int i = 0; i < count; i++)
		{
			GameObject box = Child(group, name + (i + 1));
			UIActivateCheckBox message = box.AddComponent<UIActivateCheckBox>();
			message.eventListener = listener;
			message.method = method;
			message.param = i + 1;
			boxes[i] = box.AddComponent<UICustomCheckbox>();
			boxes[i].radioButtonRoot = group.transform;
		}
		return boxes;
	}

	// A button that sends method to target, shown by view.
	static ClickMessageToParent Button(GameObject view, GameObject button, string method, GameObject target)
	{
		Under(view, button);
		ClickMessageToParent click = button.AddComponent<ClickMessageToParent>();
		click.methodName = method;
		click.targetObject = target;
		return click;
	}

	static void Under(GameObject parent, GameObject child)
	{
		child.transform.parent = parent.transform;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
