/// <summary>
/// A weakness: hits from characters of this theme do additianalDamageRate more damage.
/// </summary>
[System.Serializable]
public struct OppositeTheme
{
	public StageTheme theme;
	public float additianalDamageRate;
}
