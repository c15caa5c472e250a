/// <summary>
/// The fighter the PvP camera goes back to (ClickResetCamera); LevelManager_PvP sets it to the first own fighter.
/// </summary>
public static class CameraTarget
{
	public static AI defaultAI;
}
