/// <summary>
/// A character's base status at one level (A.CharacterTable.GetStatus).
/// </summary>
public struct sStatusData
{
	public int hp;
	public int atk;
	public int def;
}
