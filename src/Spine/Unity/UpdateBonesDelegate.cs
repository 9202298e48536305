/*
 * Callback type for the bone update events, receiving an ISkeletonAnimation.
 */
namespace Spine.Unity
{
	public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
