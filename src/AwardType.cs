/// <summary>
/// Kinds of award, numbered 0 to 3 from POSITION_GOAL to DEADLY.
/// </summary>
public enum AwardType
{
	POSITION_GOAL = 0,
	HEIGHT = 1,
	HELPFULL = 2,
	DEADLY = 3,
}
