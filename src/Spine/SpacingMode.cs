/*
 * Spacing modes: by length, by a fixed value, or by percent.
 */
namespace Spine
{
	public enum SpacingMode
	{
		Length,
		Fixed,
		Percent
	}
}
