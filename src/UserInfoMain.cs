using UnityEngine;

/// <summary>
/// The UserInfo lobby panel: shows userData, the user picked from a friend list, a search or a ranking.
/// </summary>
public class UserInfoMain : MonoBehaviour
{
	public static UserInfoMain instance;

	public UserData userData;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Each showing is of userData: the character info takes its main character anew (MyCharacterInfo reads it when
	/// it has none).
	/// </summary>
	void OnEnable()
	{
		foreach (MyCharacterInfo info in GetComponentsInChildren<MyCharacterInfo>(true))
			info.data = null;
	}

	/// <summary>
	/// Shows userData again: the panels read it when they are enabled.
	/// </summary>
	public void Refresh()
	{
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// The viewed user's character in slot 1..3. Only the own party is known in full; of another user only the
	/// main character (slot 1) is.
	/// </summary>
	public CharacterData GetCharacterDataBySlotIndex(int slot)
	{
		if (userData == null || UserManager.instance.IsMyUsn(userData.usn))
			return UserManager.instance.GetSlotCharacterData(slot);
		if (slot != 1)
			return null;
		CharacterData data = new CharacterData();
		data.character = userData.character;
		data.level = userData.level;
		return data;
	}
}
