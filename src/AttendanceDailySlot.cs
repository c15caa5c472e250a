/*
 * Shows one attendance day. Awake writes the day number and hides the received mark, and Start
 * shows the mark by comparing the user's attendance count with this day.
 */
using UnityEngine;

public class AttendanceDailySlot : MonoBehaviour
{
	public UISprite sprReceive;
	public UISprite sprIcon;
	public UILabel labelDay;
	public UILabel labelCount;

	public int day;

	// Use this for initialization
	void Awake()
	{
		labelDay.text = day.ToString();
		sprReceive.gameObject.SetActive(false);
	}

	void Start()
	{
		// Days below the count show the mark at once, and only the day equal to the count animates
		// it. For example, a count of 5 animates day 5 and shows days 1 to 4 plainly.
		if (UserManager.instance.myUser.attendance_cnt > day)
		{
			sprReceive.gameObject.SetActive(true);
		}
		else if (UserManager.instance.myUser.attendance_cnt == day)
		{
			sprReceive.gameObject.SetActive(true);
			sprReceive.alpha = 0f;
			CommonUtil.AddTweenScale(sprReceive.gameObject, new Vector2(92f, 92f), new Vector2(46f, 46f), 0.5f, 1f);
			CommonUtil.AddTweenAlpha(sprReceive.gameObject, 0f, 1f, 0.5f, 1f);

            AudioManager.PlaySFX("attend", 1f);
        }

	}
}
