using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CityButton : MonoBehaviour
{
    public Image ActiveImage;
    public Image InactiveImage;

    /// <summary>
    /// Activate and Deactivate always leave exactly one of the two images shown.
    /// </summary>
    public void Activate()
    {
        ActiveImage.gameObject.SetActive(true);
        InactiveImage.gameObject.SetActive(false);
    }
    public void Deactivate()
    {
        ActiveImage.gameObject.SetActive(false);
        InactiveImage.gameObject.SetActive(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
