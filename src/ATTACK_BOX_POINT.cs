// The tutorial's attack-box points, sent with "MoveToNextPoint".
public enum ATTACK_BOX_POINT
{
	LEFT,
	RIGHT,
}
