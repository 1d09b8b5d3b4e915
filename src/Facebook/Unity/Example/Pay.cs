/*
 * Shows a product text field and a button that sends a Facebook Canvas payment for that product as
 * a single "purchaseitem" with every optional argument null; the outcome goes to HandleResult from
 * MenuBase.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;
    #pragma warning disable CS0618

    internal class Pay : MenuBase
    {
        /// <summary>
        /// Edited in place by LabelAndTextField through the ref argument on each GUI pass.
        /// </summary>
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            FB.Canvas.Pay(
                product: this.payProduct,
                purchaseType: "purchaseitem",
                quantity: 1,
                quantityMin: null,
                quantityMax: null,
                requestId: null,
                pricepointId: null,
                testCurrency: null,
                callback: this.HandleResult);
        }
    }
}
