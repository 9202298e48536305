/*
 * On start, enables the Animator and plays a sound when the saved next level is 6.
 */
using System.Diagnostics.Tracing;
using UnityEngine;

public class scoopButton : MonoBehaviour {
    void Start () {
        if(SaveManager.instance.m_intsData[SaveData.NextLevel] == 6) {
                GetComponent<Animator>().enabled = true;
                    AudioManager.Main.PlayNewSound("ScoopNumber");
        }
   }
}
