using UnityEngine;

/// <summary>
/// Once enabled, a tap loads the next scene.
/// </summary>
public class LoadNextSceneOnTap : MonoBehaviour
{
    public bool isEnableLoadOnTap;
    public GameObject TapText;

    void Update()
    {
        if (isEnableLoadOnTap && Input.GetMouseButtonDown(0))
        {
            isEnableLoadOnTap = false;
            GameSceneManager.Instance.LoadScene("MainScene");
        }
    }
}
