/*
 * Holds level indicator images and caches the Image on its own GameObject as Icon in Awake, so
 * Icon stays null until Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeIndicatorContainer : MonoBehaviour {
    public Image[] Levels;

    public Image Icon { get; private set; }
    // Use this for initialization
    void Awake () {
        Icon = GetComponent<Image>();
    }
	
}
