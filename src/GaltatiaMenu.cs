using UnityEngine;
using UnityEngine.SceneManagement;

public class GaltatiaMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A left mouse press starts loading the "mvc" scene asynchronously.
        if(Input.GetMouseButtonDown(0))
        {
            SceneManager.LoadSceneAsync("mvc");
            enabled = false;
        }
    }
}
