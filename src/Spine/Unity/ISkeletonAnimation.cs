/*
 * Skeleton animator exposing its skeleton, three bone update events and a LateUpdate entry point.
 */
namespace Spine.Unity
{
	public interface ISkeletonAnimation
	{
		Skeleton Skeleton { get; }

		event UpdateBonesDelegate UpdateLocal;

		event UpdateBonesDelegate UpdateWorld;

		event UpdateBonesDelegate UpdateComplete;

		void LateUpdate();
	}
}
