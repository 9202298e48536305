/*
 * Shows the model's current level in the text label each time the object is enabled.
 */
using UnityEngine;

public class LevelBox : MonoBehaviour
{
    public MVC.GameModel model;
    public UnityEngine.UI.Text levelText;
    private void OnEnable()
    {
        levelText.text = model.Level.ToString();
    }
}
