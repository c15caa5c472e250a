/// <summary>
/// A test character a level scene can be given in the inspector.
/// </summary>
[System.Serializable]
public class CharacterDataTool
{
}
