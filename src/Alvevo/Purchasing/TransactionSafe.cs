/*
 * Serializable record of a purchase holding an int field, product id, signature and order id.
 */
namespace Alvevo.Purchasing
{
	[System.Serializable]
	public struct TransactionSafe
	{
		public int inapp;

		public string productId;

		public string signature;

		public string orderId;
	}
}
