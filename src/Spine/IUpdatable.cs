/*
 * Minimal contract for anything that is updated through a parameterless Update call.
 */
namespace Spine
{
	public interface IUpdatable
	{
		void Update();
	}
}
