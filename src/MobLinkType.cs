// How a mob link entry links the listed mobs (LevelData.GetLinkData): All links them to the owner and to each
// other, Owner only to the owner, One only the owner to them.
public enum MobLinkType
{
	All,
	One,
	Owner,
}
