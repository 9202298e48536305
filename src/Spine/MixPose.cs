/*
 * Pose an animation mix works from: setup, current, or current layered.
 */
namespace Spine
{
	public enum MixPose
	{
		Setup,
		Current,
		CurrentLayered
	}
}
