namespace A
{
	/// <summary>
	/// A block of the container's storage; the plain storage does not use it.
	/// </summary>
	public sealed class aa
	{
	}
}
