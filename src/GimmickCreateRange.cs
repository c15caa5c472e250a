// The area where random hazards appear (GimmickManager.gimmickRange_). A struct: GimmickManager writes its fields
// without creating it.
public struct GimmickCreateRange
{
	public float minX;
	public float maxX;
	public float minZ;
	public float maxZ;
}
