/*
 * Persistent chat overlay reached through a static instance. Install loads it once, hides the list
 * and loads the ban words, and the static calls do nothing before that. Messages of type "CO" are
 * filtered before going to the ChatClient on the same object. Showing character info turns off
 * other UI cameras' collision until the info is hidden again.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ChatUI : MonoBehaviour
{
	public static ChatUI instance;
	public UICamera rootCamera;
	public UIPanel inputPanel;
	public UIPanel listPanel;
	public UICamera characterInfoCamera;

	List<UICamera>	cameraList_ = new List<UICamera>();

	List<string>	banWordList_ = new List<string>();

	void Start()
	{
		// The object survives scene loads, so the one installed instance lasts across scenes.
		DontDestroyOnLoad(gameObject);
	}

	public static void Install()
	{
		if (null != instance)
			return;
		
		GameObject prefab	= AssetBundleLoader.Load("ui/ChatUI.prefab", typeof(GameObject)) as GameObject;
		GameObject obj		= GameObject.Instantiate(prefab) as GameObject;
		instance			= obj.GetComponent<ChatUI>();
		ShowList(false);

		instance.LoadBanWords();
	}

	public static void Show(bool bShow)
	{
		if (null == instance)
			return;

		instance.rootCamera.gameObject.SetActive(bShow);
	}

	/// <summary>
	/// Show toggles the whole chat camera, while ShowList toggles only the input and list panels.
	/// </summary>
	public static void ShowList(bool bShow)
	{
		if (null == instance)
			return;
		
		instance.inputPanel.gameObject.SetActive(bShow);
		instance.listPanel.gameObject.SetActive(bShow);
	}

	public static void SendChat(string msg_type, string msg)
	{
		if (null == instance)
			return;

		if (msg_type == "CO")
		{
			msg = instance.Filter(msg);
		}

		instance.GetComponent<ChatClient>().SendChat(msg_type, msg);
	}
	
	public static void ShowCharacterInfo(int character)
	{
		if (null == instance)
			return;

		instance.EnableCollision(false);
		CharacterData obj = new CharacterData();
		obj.character  = character;
		obj.grade      = A.CharacterTable.GetGrade(character);

		MyCharacterInfo comp = instance.characterInfoCamera.GetComponent<MyCharacterInfo>();
		comp.gameObject.SetActive(true);
		comp.data      = obj;
		comp.SendMessage("UpdateUI");
	}

	void HideCharacterInfo()
	{
		// The saved cameras are turned back on before the info camera is hidden.
		EnableCollision(true);
		instance.characterInfoCamera.gameObject.SetActive(false);
	}

	void EnableCollision(bool enable)
	{
		if (enable == false)
		{
			// This uses the same bookkeeping as the list's collision switch. Only cameras turned
			// off here are restored, and the info camera itself is skipped.
			cameraList_.Clear();
			UICamera[]	cameraArray = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in cameraArray)
			{
				if (camera == characterInfoCamera)
					continue;

				if (camera.IsCollisionEnabled())
				{
					camera.EnableCollision(false);
					cameraList_.Add(camera);
				}
			}
		}
		else
		{
			foreach (UICamera camera in cameraList_)
			{
				if (null != camera)
				{
					camera.EnableCollision(true);
				}
			}
		}
	}

	void LoadBanWords()
	{
		TextAsset textAsset = AssetBundleLoader.Load("text/data/TB_M_BAN_WORD.txt", typeof(TextAsset)) as TextAsset;
		if (null == textAsset)
			return;

		// The word and type persist across objects, and an object's word is kept when the last
		// type read is 1. For example, {word:"a",type:1} followed by {word:"b",type:2} keeps only
		// "a".
		int banwordType = 0;
		string banword = string.Empty;
		
		JsonReader reader = new JsonReader(textAsset.text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				if (banwordType == 1)
				{
					banWordList_.Add(banword);
				}
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "word"))
				{
					banword = JsonUtil.GetValue(reader);
				}
				else if (JsonUtil.IsPropertyName(reader, "type"))
				{
					banwordType = JsonUtil.GetValueInt(reader);
				}
			}
		}
	}

	string Filter(string msg)
	{
		foreach (string banword in banWordList_)
		{
			// Each ban word is replaced, case-insensitively, at its first remaining match until
			// none is left.
			while (true)
			{
				int index = msg.IndexOf(banword, System.StringComparison.OrdinalIgnoreCase);
				if (index >= 0)
				{
				string replaceString = msg.Substring(index, banword.Length);
				msg = msg.Remove(index, banword.Length);
				msg = msg.Insert(index, GetReplaceWord(replaceString));
			}
			else
				break;
			}
		}
		return msg;
	}

	/// <summary>
	/// Keeps the first character and stars the rest, so "word" becomes "w★★★". A one-character word
	/// becomes "★" alone.
	/// </summary>
	string GetReplaceWord(string banWord)
	{
		if (banWord.Length == 1)
			return "★";

		int length = banWord.Length;
		string replaceString = banWord.Substring(0, 1);
		while (--length > 0)
		{
			replaceString += "★";
		}
		return replaceString;
	}
}
