/*
 * Builds one chat line from a message string. Plain text becomes labels, and tags of the form
 * "[#id:name]" or "[#character:number]" become id or character parts. Each part is instantiated at
 * a running x offset that grows by the part's width, and the chat sprite is placed after a
 * sender's id.
 */
using UnityEngine;

public class ChatListItem : MonoBehaviour
{
	public GameObject	idPrefab;
	public GameObject	labelPrefab;
	public GameObject	characterPrefab;
	public UISprite		chatSprite;
	public bool			isPreview;

	float	xOffset_;
	bool	isSystem_;

	// Use this for initialization
	void Awake ()
	{
		chatSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Both entry points only set the system flag before calling Set. AddId reads that flag to pick
	/// the coloring and to decide whether the chat sprite appears.
	/// </summary>
	public void SetMessage(int usn, string msg)
	{
		isSystem_ = false;
		Set(usn, msg);
	}

	void Set(int usn, string msg)
	{
		// start
		Reset();

		// parsing message
		int index = 0;
		// For example, "hi [#id:bob] yo" gives the label "hi ", an id part for bob, then the label
		// " yo". An unknown or malformed tag is put back as literal text, and an unclosed "[#"
		// keeps the rest as one label.
		while (index < msg.Length)
		{
			// find start tag
			int start = msg.IndexOf("[#", index);
			if (start == -1)
			{
				// last text
				AddLabel(msg.Substring(index));
				break;
			}

			// copy front text
			if (index != start)
				AddLabel(msg.Substring(index, start - index));

			// find close tag
			int end = msg.IndexOf("]", start);
			if (end == -1)
			{
				// last text
				AddLabel(msg.Substring(start));
				break;
			}

			string keyword = msg.Substring(start + 2, end - start - 2);
			if (ParseKeyword(usn, keyword) == false)
				AddLabel("[#" + keyword +"]");

			index = end + 1;
		}		
	}

	public void SetSystemMessage(int usn, string msg)
	{
		isSystem_ = true;
		Set(usn, msg);
	}

	void Reset()
	{
		xOffset_ = 0f;
		// Destroy takes effect at the end of the frame, so childCount does not shrink during this
		// loop. Every child except the chat sprite is removed.
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject child = transform.GetChild(i).gameObject;
			if (chatSprite.gameObject != child)
				GameObject.Destroy(child);
		}
		chatSprite.gameObject.SetActive(false);
	}

	// returns true, success
	bool ParseKeyword(int usn, string keyword)
	{
		// A keyword with no colon, or with more than one, such as "id:a:b", fails and is shown as
		// text.
		string[] terms = keyword.Split(':');
		if (terms.Length != 2)
			return false;

		if (terms[0] == "id")
		{
			AddId(usn, terms[1]);
		}
		else if (terms[0] == "character")
		{
			int characterId;
			if (int.TryParse(terms[1], out characterId) == false)
				return false;
			AddCharacter(characterId);
		}
		else
			return false;
		return true;
	}

	void AddLabel(string msg)
	{
		GameObject obj	= CreateObject(labelPrefab);
		UILabel label	= obj.GetComponent<UILabel>();
		
		// "\n" in text is enter key
		msg = msg.Replace('\n', ' ');

		if (isPreview)
		{
			// Preview lines are cut to fit the room left within 400 units.
			msg = CommonUtil.GetSlicedString(msg, label, 400f - xOffset_);
		}

		label.text = msg;		

		Vector2 size = label.font.CalculatePrintedSize(msg, label.supportEncoding, label.symbolStyle);
		// The printed size is multiplied by the label's scale to get the width the part takes in
		// the line.
		xOffset_ += (size.x * obj.transform.localScale.x);		
	}

	void AddId(int usn, string id)
	{
		GameObject		obj	= CreateObject(idPrefab);
		ChatId			tag	= obj.GetComponent<ChatId>();
		tag.disableClick	= isPreview;
		xOffset_			+= tag.SetId(usn, id, isSystem_);

		// Non-system lines place the sprite 2 units past the id and reserve 22 units for it.
		if (isSystem_ == false)
		{
			chatSprite.gameObject.SetActive(true);
			Vector3 pos = chatSprite.transform.localPosition;
			pos.x = xOffset_ + 2f;
			chatSprite.transform.localPosition = pos;
			xOffset_ += 22f;
		}
	}

	void AddCharacter(int id)
	{
		// Previews show a character as colored name text instead of the clickable tag.
		if (isPreview == false)
		{
			GameObject		obj		= CreateObject(characterPrefab);
			ChatCharacter	tag		= obj.GetComponent<ChatCharacter>();
			xOffset_				+= tag.SetCharacter(id);
		}
		else
			AddLabel("[FF6000]" + A.CharacterTable.GetName(id));
	}

	GameObject CreateObject(GameObject prefab)
	{
		GameObject obj			= GameObject.Instantiate(prefab) as GameObject;
		obj.transform.parent		= transform;
		// Each part is placed at the offset before its own width is added, so parts sit side by
		// side.
		obj.transform.localPosition	= new Vector3(xOffset_ , 0f, 0f);
		obj.transform.localScale	= prefab.transform.localScale;
		return obj;
	}
}
