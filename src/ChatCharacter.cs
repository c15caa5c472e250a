/*
 * Chat tag for a character that shows its name and a grade colored by level. A click opens that
 * character's info through ChatUI, but only in the lobby.
 */
using UnityEngine;

public class ChatCharacter : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel gradeLabel;

	private int character_;

	void Awake()
	{
	}

	void OnClick()
	{
		if (!CommonUtil.IsInLobby())
			return;

		ChatUI.ShowCharacterInfo(character_);
	}

	public float SetCharacter(int character)
	{
		character_ = character;
		nameLabel.text = A.CharacterTable.GetName(character);
		gradeLabel.text = GetGradeText(A.CharacterTable.GetGrade(character));
		// The fixed width of 183 is returned so the caller can advance its running x offset past
		// this tag.
		return 183f;
	}

	public string GetGradeText(int grade)
	{
		string gradeColor = string.Empty;
		// Prefixes an NGUI color code chosen by grade, so grade 3 gives "[73CCFF]x3". Grades
		// outside 1 to 6 get no color prefix.
		switch (grade)
		{
			case 1: gradeColor = "[FFFFFF]"; break;
			case 2: gradeColor = "[91D723]"; break;
			case 3: gradeColor = "[73CCFF]"; break;
			case 4: gradeColor = "[D565FF]"; break;
			case 5: gradeColor = "[FF5959]"; break;
			case 6: gradeColor = "[FF9600]"; break;
		}
		return gradeColor + "x" + grade;
	}
}
