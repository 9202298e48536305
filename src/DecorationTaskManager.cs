/*
 * Controls one decoration task's objects in the scene. On start it registers with the game
 * manager, collects its ItemBehaviour children, and shows either the pre-completion objects or the
 * saved variant. SwapVariation switches every item to a variant index. PlaceItems animates the
 * items into place one after another, then either plays the task dialogue or restores the bottom
 * HUD, depending on edit mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Name, sprite and coin cost of one variant, indexed by variant number.
/// </summary>
[System.Serializable]
public class DecorationConfig
{
	public string m_name;
	public Sprite m_sprite;
	public int m_cost;
}

public class DecorationTaskManager : MonoBehaviour
{
	public DecorationConfig[] m_decorationConfig;
	public Dialogue m_dialogueToPlay;
	public GameObject[] m_objectsToDisableBefore;
    public GameObject[] m_objectsToDisableAfter;
    public ItemBehaviour m_glowItem;
	public TaskConfig m_task;
	private ItemBehaviour[] m_items;
	public bool test;

	    private void Start()
	    {
	        
	        if (GameManager.instance != null)
	        {
	        
	            GameManager.instance.AddTask(this);
	        }

	      // Passing true includes inactive children. This must run before SwapVariation below,
	      // which loops over m_items.
	      m_items = GetComponentsInChildren<ItemBehaviour>(true);
	        
	        if (!PlayerPrefs.HasKey(SaveData.ChosenItemVariant.ToString() + m_task.name))
			{
				// No saved choice: objects in m_objectsToDisableBefore are turned off and those in
				// m_objectsToDisableAfter are turned on.
				HandleTaskCompletion(false);
			}
			else
			{
				SwapVariation(PlayerPrefs.GetInt(SaveData.ChosenItemVariant.ToString() + m_task.name));
	        }
	    }

	    void Update()
	    {
	        // Resets the flag first, so the test runs once per toggle and not every frame.
	        if(test)
	        {
	            test = false;
	            Test();
	        }
	    }

	void HandleTaskCompletion(bool isCompleted)
	{
		if(m_objectsToDisableBefore != null)
		{
			foreach (var item in m_objectsToDisableBefore)
			{
					item.SetActive(isCompleted);
			}
		}

	    if (m_objectsToDisableAfter != null)
	    {
	        foreach (var item in m_objectsToDisableAfter)
	        {
	            item.SetActive(!isCompleted);
	        }
	    }
	}

	public void SetItem(bool show)
	{
	    gameObject.SetActive(show);
	}	
	
	/// <summary>
	/// Shows the completed state, the reverse of HandleTaskCompletion(false), then passes the
	/// variant index to every item.
	/// </summary>
	public void SwapVariation(int variation)
	{
		if (m_objectsToDisableBefore != null)
		{
			foreach (var item in m_objectsToDisableBefore)
			{
				item.SetActive(true);
			}
		}

     if (m_objectsToDisableAfter != null)
     {
         foreach (var item in m_objectsToDisableAfter)
         {
             item.SetActive(false);
         }
     }

        foreach (var item in m_items)
		{
			item.SwapVariation(variation);
		}
	}

	public void PlaceItems(bool isTutorialChangeVariation = false)
	{
	    StartCoroutine(PlaceItemsCoroutine(isTutorialChangeVariation));
	}

	IEnumerator PlaceItemsCoroutine(bool isTutorialChangeVariation = false)
	{
		// Reads edit mode before the first yield, so callers that change the flag straight after
		// PlaceItems do not affect this run.
		bool editMode = GameManager.instance.m_inEditMode;
		
		foreach (ItemBehaviour item in m_items)
		{
			if(item._fallable)
			{
				item.AlphaZero();
			}
		}

		// Items are placed 0.3 seconds apart. For example, 4 items take about 1.2 seconds before
		// the branch below runs.
		foreach (ItemBehaviour item in m_items)
		{
			item.PlaceItem();
			yield return new WaitForSeconds(0.3f);
		}

		if(!editMode)
		{
			StartCoroutine(SetDialogue());
		}
		else if (!isTutorialChangeVariation)
		{
			yield return new WaitForSeconds(1);
			HUDManager.instance.ShowBottomHUD(false);
		}

	}

	    IEnumerator SetDialogue()
	    {
	        yield return new WaitForSeconds(1);
	
	        DialogueManager.instance.SetDialogue(m_dialogueToPlay);
	    }

    /// <summary>
    /// Does nothing when no glow item is assigned.
    /// </summary>
    public void StartGlow()
    {
        if(m_glowItem != null)
            m_glowItem.StartGlowWithNeighbors();
    }

	void Test()
	{
		SwapVariation(1);
		PlaceItems();
	}

}
