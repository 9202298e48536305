/*
 * An updatable constraint that additionally exposes a read-only integer Order.
 */
namespace Spine
{
	public interface IConstraint : IUpdatable
	{
		int Order { get; }
	}
}
