// The kind of a round's hazard entry; None is the mob section of a round.
public enum GimmickType
{
	None,
	Meteor,
	Slow,
	Poison,
	Flame,
	Waterspout,
	GiftBox,
}
