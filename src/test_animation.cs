using UnityEngine;
using Spine;
using Spine.Unity;

public class test_animation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Switches between idle and active. Tracks are cleared only when leaving idle.
    /// </summary>
    public void _()
    {
        if(GetComponent<SkeletonAnimation>().AnimationName =="idle"){
            GetComponent<SkeletonAnimation>().AnimationState.ClearTracks();
            GetComponent<SkeletonAnimation>().AnimationName = "active";
        }else{
            GetComponent<SkeletonAnimation>().AnimationName = "idle";
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
