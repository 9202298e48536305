/*
 * Store item that grants resources. Its product id is the Google id, and applying the transaction
 * adds its Coins resources to the player's gold.
 */
using System;
using System.Linq;
using Alvevo.Purchasing;


namespace Bank {

    [Serializable]
	public class InApp : IInApp
	{
		public string GoogleInAppId;
		public string AppleInAppId;
		public Resource[] Profit;

		public bool IsConsumable => true;

		public Resource GetProfit() => Profit.FirstOrDefault();
		
		public string ProductId => GoogleInAppId;
		
		public void ApplyTransaction()
		{		
			if (Profit == null)
			{
				return;
			}
			foreach (var resource in Profit)
			{
				// Only Coins resources are credited, and other resource types are skipped.
				switch (resource.ResourceType)
				{
					case ResourceType.Coins:
						Game.Data.GameStatus.GoldPoints += resource.Count;
						break;
				}
			}
		}
	}
}
