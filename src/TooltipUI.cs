/*
 * Shared tooltip UI with two modes: a dark box with a title, a description and optional set bonus
 * lines, and a light speech bubble with a single text. The instance property creates it from a
 * prefab on first use. The Show overloads fill the labels, store the position, icon size,
 * alignment and timeout, and lay out the box. While the box shows, Update repeats that layout
 * every frame; in bubble mode it moves the bubble to the stored point. A box with no timeout hides
 * on a mouse press, and one with a timeout hides when its coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class TooltipUI : MonoBehaviour {
    public UICamera rootCamera = null;

	/// <summary>
	/// Root of the box mode; lightObj is the root of the bubble mode, and the Show and ShowBubble
	/// methods activate one and deactivate the other.
	/// </summary>
	public GameObject darkObj = null;
	public UISprite backSprite = null;
    public UILabel titleLabel = null;
	public UILabel descLabel = null;
    public UILabel setTitleLabel = null;
    public UILabel setDescLabel = null;

	public GameObject lightObj = null;
	public UILabel descLabel2 = null;
	public UISprite backSprite2 = null;


	static TooltipUI instance_ = null;
    /// <summary>
    /// Keys are "character-skillIndex" strings, and values are KeyValuePair entries of title and
    /// description, filled once by LoadTooltipData.
    /// </summary>
    Hashtable dataTable_ = new Hashtable();

	public static TooltipUI instance
	{
		get
		{
			// No scene copy is looked up; a new prefab copy is made whenever instance_ is null.
			if(null == instance_)
			{
				GameObject prefab = AssetBundleLoader.Load("ui/TooltipUI.prefab", typeof(GameObject)) as GameObject;
				GameObject newObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				instance_ = newObj.GetComponent<TooltipUI>();
			}
			return instance_;
		} 
	}

    public static void Show(int character, int skillIndex, float x, float y, float iconSize, 
                            TextAnchor alignment, float timeout = 0.0f)
    {
        instance.LoadTooltipData();
        instance.setTitleLabel.text = string.Empty;
        instance.setDescLabel.text = string.Empty;
        // For example, character 3 and skill 2 give the key "3-2". An unknown key returns without
        // showing anything.
        string key = character + "-" + skillIndex;
        if(!instance.dataTable_.ContainsKey(key))
        {
            return;
        }

        KeyValuePair<string, string> data = (KeyValuePair<string, string>)instance.dataTable_[key];
        Show(data.Key, data.Value, x, y, iconSize, alignment, timeout);
    }

	public static void Show(string title, string desc, float x, float y, float iconSize, 
                            TextAnchor alignment, float timeout = 0.0f)
	{
		instance.gameObject.SetActive(true);
		instance.darkObj.SetActive(true);
		instance.lightObj.SetActive(false);
		instance.titleLabel.text = title;
		instance.descLabel.text = desc;
        instance.setTitleLabel.text = string.Empty;
        instance.setDescLabel.text = string.Empty;

        // These values are stored so Update can redo the layout every frame with the same
        // arguments.
        instance.timeout_ = timeout;
        instance.x_ = x;
        instance.y_ = y;
        instance.iconSize_ = iconSize;
        instance.alignment_ = alignment;

        instance.UpdatePosition(x, y, iconSize, alignment);
        // A timeout of zero or below leaves closing to a mouse press, handled in Update.
        if(timeout > 0.0f) 
        {
            instance.StartCoroutine("TimeoutRoutine", timeout);
        }
	}

    public static void Show(string title, string desc, string setTitle, string setDesc, float x, float y, float iconSize, 
                            TextAnchor alignment, float timeout = 0.0f)
    {
        instance.gameObject.SetActive(true);
        instance.darkObj.SetActive(true);
        instance.lightObj.SetActive(false);
        instance.titleLabel.text = title;
        instance.descLabel.text = desc;
        // The set heading and text count toward the size and layout worked out by UpdatePosition.
        instance.setTitleLabel.text = setTitle;
        instance.setDescLabel.text = setDesc;

        instance.timeout_ = timeout;
        instance.x_ = x;
        instance.y_ = y;
        instance.iconSize_ = iconSize;
        instance.alignment_ = alignment;

        instance.UpdatePosition(x, y, iconSize, alignment);
        if(timeout > 0.0f) 
        {
            instance.StartCoroutine("TimeoutRoutine", timeout);
        }
    }

	public static void Hide()
	{
		// Checks the field rather than the property, so hiding never creates the tooltip.
		if(null == instance_)
		{
			return;
		}
		instance.gameObject.SetActive(false);
	}

	public static void SetBubblePosition(Vector3 viewportPos)
	{
		// Converts a viewport point (0 to 1 on each axis) into a world point through the root
		// camera; Update then keeps the bubble there.
		Vector3 pos = instance.rootCamera.cachedCamera.ViewportToWorldPoint(viewportPos);
		pos.z = 0.0f;
		instance.x_ = pos.x;
		instance.y_ = pos.y;
	}

	public static void ShowBubble(string desc, Vector3 viewportPos)
	{
		SetBubblePosition(viewportPos);
		ShowBubble(desc, instance.x_, instance.y_);
	}

	public static void ShowBubble(string desc, float x, float y)
	{
		instance.gameObject.SetActive(true);
		instance.darkObj.SetActive(false);
		instance.lightObj.SetActive(true);
		instance.descLabel2.text = desc;

		Vector2 size = CommonUtil.CalculatePrintedSize(instance.descLabel2);
		// The background is the text size plus 30, giving 15 units of margin on each side; text of
		// 200 by 40 gives a 230 by 70 background.
		CommonUtil.SetLocalScale( instance.backSprite2.gameObject, size.x + 30, size.y + 30 );
		instance.lightObj.transform.position = new Vector2(x, y);
		
		Vector3 pos = instance.backSprite2.transform.localPosition;
		// Places the label's top-left at the background's top-left plus 15 units of padding; with
		// 200 by 40 text, the label sits 115 left and 35 up from the background's center.
		pos.x -= size.x * 0.5f + 15;
		pos.y += size.y * 0.5f + 15;
		pos.z = -1;
		instance.descLabel2.transform.localPosition = pos;
	}

    /// <summary>
    /// Sizes the background to the widest line and the stacked heights, moves the box to (x, y),
    /// then shifts it according to the alignment. Example: descLabel at local (10, -30), titleLabel
    /// at y -5, a description 100 wide and 40 high, a title 120 wide and empty set lines give width
    /// = 20 + 120 = 140 and height = 30 + 5 + 40 = 75. UpperRight then moves the box 140 left so
    /// its right edge sits at x.
    /// </summary>
    void UpdatePosition(float x, float y, float iconSize, TextAnchor alignment)
    {
        Vector2 descSize = CommonUtil.CalculatePrintedSize(instance.descLabel);
        Vector2 titleSize = CommonUtil.CalculatePrintedSize(instance.titleLabel);
        Vector2 setDescSize = CommonUtil.CalculatePrintedSize(instance.setDescLabel);
        Vector2 setTitleSize = CommonUtil.CalculatePrintedSize(instance.setTitleLabel);
        if(descSize.x < titleSize.x)
        {
            descSize.x = titleSize.x;
        }
        if(setDescSize.x < setTitleSize.x)
        {
            setDescSize.x = setTitleSize.x;
        }

        // Empty set lines measure 0 high and get no 10 units of spacing.
        if(setDescSize.y > 0)
        {
            setDescSize.y += 10;
        }
        if(setTitleSize.y > 0)
        {
            setTitleSize.y += 10;
        }

        float width = (instance.descLabel.transform.localPosition.x * 2) + Mathf.Max(descSize.x, setDescSize.x);
        float height = 0;
        // A box with only a title uses twice the title's offset as padding.
        if(descSize.y <= 0)
        {
            height = -(instance.titleLabel.transform.localPosition.y * 2) + titleSize.y;
        }
        else
        {
            height = -instance.descLabel.transform.localPosition.y 
                     -instance.titleLabel.transform.localPosition.y
                     +descSize.y + setDescSize.y + setTitleSize.y;
        }

        instance.backSprite.transform.localScale = new Vector3(width, height, 1);

        instance.titleLabel.transform.parent.position = new Vector3(x, y, 0);
        instance.setTitleLabel.transform.localPosition = new Vector3(instance.descLabel.transform.localPosition.x, 
                                                                     instance.descLabel.transform.localPosition.y - descSize.y - 10, 0);
        instance.setDescLabel.transform.localPosition = new Vector3(instance.setTitleLabel.transform.localPosition.x,
                                                                    instance.setTitleLabel.transform.localPosition.y - setDescSize.y, 0);

        Vector3 tempPos = instance.titleLabel.transform.parent.localPosition;

        // Left alignments push the box right of the icon by iconSize, while center and right
        // alignments pull it left by half or all of its width. Middle alignments move it up by
        // half the height, and lower alignments by the height less the icon size.
        switch(alignment)
        {
            case TextAnchor.UpperLeft:
                tempPos.x += iconSize;
                break;

            case TextAnchor.UpperCenter:
                tempPos.x -= width * 0.5f;
                break;

            case TextAnchor.UpperRight:
                tempPos.x -= width;
                break;

            case TextAnchor.MiddleLeft:
                tempPos.x += iconSize;
                tempPos.y += height * 0.5f;
                break;

            case TextAnchor.MiddleCenter:
                tempPos.x -= width * 0.5f;
                tempPos.y += height * 0.5f;
                break;

            case TextAnchor.MiddleRight:
                tempPos.x -= width;
                tempPos.y += height * 0.5f;
                break;

            case TextAnchor.LowerLeft:
                tempPos.x += iconSize;
                tempPos.y += height - iconSize;
                break;

            case TextAnchor.LowerCenter:
                tempPos.x -= width * 0.5f;
                tempPos.y += height - iconSize;
                break;

            case TextAnchor.LowerRight:
                tempPos.x -= width;
                tempPos.y += height - iconSize;
                break;
        }

        instance.titleLabel.transform.parent.localPosition = tempPos;
    }

    void LoadTooltipData()
    {
        // The table loads once; later calls reuse it.
        if(dataTable_.Count > 0)
        {
            return;
        }

        TextAsset textAsset = AssetBundleLoader.Load("text/data/skillTooltip.txt", typeof(TextAsset)) as TextAsset;
        string id = string.Empty, name = string.Empty, desc = string.Empty;

        JsonReader reader = new JsonReader(textAsset.text);
        while(reader.Read())
        {
            // Each object end adds one entry from the last id, name and desc read, and
            // Hashtable.Add throws on a repeated id.
            if(JsonUtil.IsObjectEndToken(reader))
            {
                dataTable_.Add(id, new KeyValuePair<string, string>(name, desc));
            }
            else if(JsonUtil.IsPropertyToken(reader))
            {
                if(JsonUtil.IsPropertyName(reader, "id"))
                {
                    id = JsonUtil.GetValue(reader);
                }
                else if(JsonUtil.IsPropertyName(reader, "name"))
                {
                    name = JsonUtil.GetValue(reader);
                }
                else if(JsonUtil.IsPropertyName(reader, "desc"))
                {
                    desc = JsonUtil.GetValue(reader);
                }
            }
        }
    }

    float x_ = 0.0f;
    float y_ = 0.0f;
    float iconSize_ = 0.0f;
    TextAnchor alignment_ = TextAnchor.UpperLeft;

    void Update()
    {
        if(false == gameObject.activeSelf)
        {
            return;
        }

        // In box mode the layout is redone every frame, so changed labels and the stored point are
        // followed.
        if(instance.darkObj.activeSelf)
        {
            UpdatePosition(x_, y_, iconSize_, alignment_);
            if(0 >= timeout_)
            {
                // An untimed box hides on any frame where the left mouse button is held, including
                // a click somewhere else.
                if(Input.GetMouseButton(0))
                {
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // In bubble mode the bubble just follows x_ and y_, which SetBubblePosition can
            // change.
            instance.lightObj.transform.position = new Vector2(x_, y_);
        }
    }

    float timeout_ = 0;
    IEnumerator TimeoutRoutine(float timeout)
    {
        // Hides the tooltip after the given number of seconds.
        yield return new WaitForSeconds(timeout);
        gameObject.SetActive(false);
    }

}
