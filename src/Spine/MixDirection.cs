/*
 * Direction of an animation mix: in or out.
 */
namespace Spine
{
	public enum MixDirection
	{
		In,
		Out
	}
}
