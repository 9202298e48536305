using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bank screen; CityController creates it and shows it through SetActive.
/// </summary>
public class BankDialogue : BaseDialogue {

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
