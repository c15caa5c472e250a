/// <summary>
/// Test random items a level scene can be given in the inspector.
/// </summary>
[System.Serializable]
public class RandomItemSet
{
}
