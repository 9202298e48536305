/*
 * Store window whose six buttons each buy an in-app product by index, with Shop1 through Shop6
 * mapping to indices 0 through 5. It can also show a purchase-canceled popup on request.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class ShopWindow : Window
{

    public static ShopWindow instance;

    [SerializeField] private GameObject _purchaseCanceledPopup;
    
    protected override void Awake()
    {
        instance = this;

        base.Awake();
    }

    public void ShowPurchaseCanceledPopup()
    {
        // Only activates the popup; nothing in this class hides it again.
        _purchaseCanceledPopup.SetActive(true);
    }

    public void Shop1()
    {
        IAP.Instance.Buy(0);
    }

    public void Shop2()
    {
        IAP.Instance.Buy(1);
    }

    public void Shop3()
    {
        IAP.Instance.Buy(2);
    }

    public void Shop4()
    {
        IAP.Instance.Buy(3);
    }

    public void Shop5()
    {
        IAP.Instance.Buy(4);
    }

    public void Shop6()
    {
        IAP.Instance.Buy(5);
    }
}
