using UnityEngine;

/// <summary>
/// This component does nothing; both callbacks are empty.
/// </summary>
public class test_button : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
