using UnityEngine;
using UnityEngine.SceneManagement;

public class newAreaScreen : MonoBehaviour
{
    Animator anim;
    AudioSource audio;
    
    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        
    }

    public void Play()
    {
        // Needs Start to have cached both components; the trigger must match the Animator
        // parameter.
        anim.SetTrigger("newarea");
        
        audio.Play();
    }
}
