using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialogue shown and hidden by turning its object on and off.
/// </summary>
public class BaseDialogue : MonoBehaviour
{
    public Button YesButton;
    public Button NoButton;

    protected bool _active;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
