namespace A
{
	/// <summary>
	/// The default status rate of the character table: every status unchanged.
	/// </summary>
	public static class DefaultStatusRate
	{
		public static void Set(ref sStatusRate rate)
		{
			rate.hp = 1.0f;
			rate.atk = 1.0f;
			rate.def = 1.0f;
		}
	}
}
