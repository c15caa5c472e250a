/// <summary>
/// Option values are stored as 0-based checkbox indices.
/// </summary>
public enum FrameRate
{
	High = 0,
	Middle = 1,
	Low = 2,
}

public enum GraphicQuality
{
	High = 0,
	Middle = 1,
	Low = 2,
}

public enum OnOff
{
	Off = 0,
	On = 1,
}
