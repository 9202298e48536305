/*
 * Whether a position is given as a fixed value or as a percent.
 */
namespace Spine
{
	public enum PositionMode
	{
		Fixed,
		Percent
	}
}
