/// <summary>
/// The three spatial axes, with X, Y and Z numbered 0 to 2.
/// </summary>
public enum Axis
{
	X = 0,
	Y = 1,
	Z = 2,
}
