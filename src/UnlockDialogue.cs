using UnityEngine.UI;

/// <summary>
/// Tells the player which city and transit were just unlocked.
/// </summary>
public class UnlockDialogue : BaseDialogue
{
    public Text CityName;
    public Text TransitName;
    public Image TransitIcon;

    public void Show(string cityName, string transitName, Image transitIcon)
    {
        CityName.text = cityName;
        TransitName.text = transitName;
        TransitIcon.sprite = transitIcon.sprite;
        Show();
    }
}
