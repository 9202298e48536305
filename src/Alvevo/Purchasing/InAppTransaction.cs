/*
 * Serializable record of one store purchase: its product id, order id, signature and success flag.
 */
using System;


namespace Alvevo.Purchasing
{
	[Serializable]
	public class InAppTransaction
	{
		public bool success;
		public string productId;
		public string orderId;
		public string signature;
	}
}
