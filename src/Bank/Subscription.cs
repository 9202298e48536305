/*
 * Non-consumable store item keyed by its Google id. Applying its transaction passes it to the game
 * status to start a subscription.
 */
using System;

namespace Bank
{
    [Serializable]
    public class Subscription: Alvevo.Purchasing.IInApp
    {
        public string GoogleInAppId;
        public string AppleInAppId;
        /// <summary>
        /// Thirty days in minutes: 30 * 24 * 60 = 43200.
        /// </summary>
        float Minutes = 30 * 24 * 60f;
        public bool IsConsumable => false;

        public string ProductId => GoogleInAppId;

        public void ApplyTransaction()
        {
            Game.Data.GameStatus.MakeSubscription(this);
        }
    }
}
