/*
 * Fills the shop's purchase views once the store reports ready, pairing each view with the in-app
 * entry at the same index.
 */
using Bank;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BankController : MonoBehaviour
{
    public PurchasableView[] Views;

 

    IEnumerator Start()
    {
        while (!BankManager.Instance.Store.Ready)
        {
            yield return null;
        }

        for (int i = 0; i < Views.Length; i++)
        {
            var data = BankManager.Instance.InApps[i];
            var view = Views[i];
            view.Count.text =data.GetProfit().Count.ToString();
            view.Price.text = BankManager.Instance.Store.GetPriceStr(data.ProductId);

            // data is declared inside the loop, so each listener buys its own product.
            view.BuyButton.onClick.AddListener(()=> BankManager.Instance.Store.TryBuy(data));
        }      
    }
}
