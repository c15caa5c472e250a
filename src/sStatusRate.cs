/// <summary>
/// Multipliers of a status (1 = unchanged).
/// </summary>
public struct sStatusRate
{
	public float hp;
	public float atk;
	public float def;
}
