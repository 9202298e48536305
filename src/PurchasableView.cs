/*
 * UI references for one purchasable entry: the count text, the price text and the buy button.
 */
using UnityEngine;
using UnityEngine.UI;


public class PurchasableView: MonoBehaviour {
    public Text Count;
    public Text Price;

    public Button BuyButton;
}
