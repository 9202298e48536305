/*
 * Loads the scene named "mvc" as soon as the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoFader : MonoBehaviour
{
    public Sprite[] LogoList;
    public Image Logo;

    int index;
    
    void Start()
    {
        Application.LoadLevel("mvc");
    }

    void FadeLogo()
    {
    
    }
}
