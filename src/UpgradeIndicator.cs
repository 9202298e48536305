/*
 * Shows the upgrade control for one building: it picks the container whose pip count matches the
 * building's level count, lights pips up to the current level, shows a cost and wires two buttons
 * to upgrade. SetData relies on the Button cached in Awake. Clicking either button, or the
 * building's upgrade event, hides the control.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UpgradeIndicator : MonoBehaviour
{
    public UpgradeIndicatorContainer[] Levels;
    public Text Price;    
    public Button UpgradeButton;

    private Button _button;
    BaseBuilding _building;

    private void Awake()
    {
        _button = GetComponent<Button>(); 
    }

    public void SetData(BaseBuilding building)
    {
        _building = building;

        // Removing before adding keeps repeated SetData calls on the same building from stacking
        // the handler.
        building.UpgradeEvent.RemoveListener(OnUpgrade);
        building.UpgradeEvent.AddListener(OnUpgrade);

        UpgradeButton.onClick.RemoveAllListeners();
        UpgradeButton.onClick.AddListener(UpgradeHandler);

        _button.onClick.RemoveAllListeners(); // to make sure it won't be duplicated
        _button.onClick.AddListener(UpgradeHandler);
        
        ChooseContainer(building);

        Price.text = building.Levels[building._buildingLevelId].Cost.ToString();
    }

    private void ChooseContainer(BaseBuilding building)
    {
        foreach (var item in Levels)
        {
            item.gameObject.SetActive(false);
        }


        UpgradeIndicatorContainer targetContainer = null;
        foreach (var item in Levels)
        {
            if (item.Levels.Length == building.Levels.Length)
            {
                targetContainer = item;
                break;
            }
        } 

        // With no count match, the first container is used, so Levels must not be empty.
        if(targetContainer == null)
        {
            targetContainer = Levels[0];
        }

        targetContainer.gameObject.SetActive(true);
        _button.targetGraphic = targetContainer.Icon;

        foreach (var item in targetContainer.Levels)
        {
            item.gameObject.SetActive(false);
        }

        targetContainer.Levels[0].gameObject.SetActive(true);
        // With level id 2, pips 0, 1 and 2 turn on, so the container needs more pips than the
        // level id.
        for (int i = 0; i < building._buildingLevelId; i++)
        {
            targetContainer.Levels[i + 1].gameObject.SetActive(true);
        }
    }

    void OnUpgrade()
    {
        gameObject.SetActive(false);
    }

    void UpgradeHandler()
    {
        gameObject.SetActive(false);
        _building.Upgrade();
    }
}
