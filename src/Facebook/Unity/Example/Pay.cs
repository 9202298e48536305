/*
 * Example menu that takes a product string from a text field and starts a Canvas payment for it,
 * passing the result to HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            // The field is passed by ref, so the typed text stays in payProduct across GUI passes.
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // The action is fixed to "purchaseitem" and the quantity to 1, and the remaining
            // optional arguments are left null.
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1, /* quantity */
                null,
                null,
                null,
                null,
                null,
                (IPayResult result) =>
                {
                    this.HandleResult(result);
                });
        }
    }
}
