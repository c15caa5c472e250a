using LitJson;
using UnityEngine;

/// <summary>
/// The result of the paid random level-up ("levelupgacha" reply: csn, level, exp, cash). A tap closes it.
/// </summary>
public class MyCharacterLevelUpPanel : MonoBehaviour
{
	public UILabel levelLabel;

	/// <summary>
	/// Takes the new exp (the level follows it) and cash from the reply and shows the levels gained.
	/// </summary>
	public void Show(CharacterData data, string replyJson)
	{
		int prevLevel = data.level;

		JsonReader reader = new JsonReader(replyJson);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "exp"))
				data.exp = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "cash"))
				UserManager.instance.myUser.cash = JsonUtil.GetValueInt(reader);
		}

		gameObject.SetActive(true);
		levelLabel.text = "LV" + prevLevel + " > LV" + data.level;

		SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_UPDATE));
	}

	void OnClick()
	{
		gameObject.SetActive(false);
	}
}
