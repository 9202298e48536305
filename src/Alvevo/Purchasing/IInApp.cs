/*
 * Describes an in-app product by id and whether it is consumable, and applies its transaction.
 */
namespace Alvevo.Purchasing
{
	public interface IInApp
	{
		string ProductId { get; }

		bool IsConsumable { get; }

		void ApplyTransaction();
	}
}
