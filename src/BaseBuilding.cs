/*
 * A clickable building that steps through its Levels array. It swaps its Image sprite for each
 * level and shows an upgrade marker when the player has enough gold for the current level's cost.
 * Button clicks only raise BuildingClickedEvent. The purchase itself happens when Upgrade is
 * called, which spends gold, advances the level and fires UpgradeEvent. The marker is created in
 * Awake from the CityController prefab, so Awake must run before ToggleUpgradable or
 * GetUpgradeIndicatorPosition.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class BaseBuilding : MonoBehaviour {
    [SerializeField]
    public BuildingLevel[] Levels;
    /// <summary>
    /// Index into Levels; the Cost of the level at this index is what the next upgrade charges.
    /// </summary>
    public int _buildingLevelId = 0;

    public Button[] InteractionButtons;

    public Transform UpgradeableIndicatorPivot;

    private ConfirmationDialogue _dialogue;

    private GameObject _upgradeIndicator;

    private string _text = "Upgrade building?";

    public Transform GetTransform() => InteractionButtons.First().transform;

    public int GetUgradePrice() => Levels[_buildingLevelId].Cost;

    public Vector3? GetUpgradeIndicatorPosition() {
        return !_upgradeIndicator.activeSelf ? null : (Vector3?) InteractionButtons.First().transform.position;
    }

    public BuildingLevel CurrentLevel => Levels[_buildingLevelId];

    public int Id { get; set; }

    public UnityEvent UpgradeEvent;

    public UnityEvent NotEnoughtGoldEvent;

    private void Awake()
    {
        _upgradeIndicator = Instantiate(CityController.GetInstance().UpgradeableIndicatorPrefab);
        _upgradeIndicator.transform.SetParent(UpgradeableIndicatorPivot ?? transform, false);
        _upgradeIndicator.gameObject.SetActive(false);
        ToggleUpgradable();
        foreach (var button in InteractionButtons)
        {
            Debug.Log("Click Handler Added");
            button.onClick.AddListener(OnClickHandler);
        }
    }

    private void OnClickHandler()
    {
        // Clicks on the last level do nothing, so a maxed building never raises
        // BuildingClickedEvent.
        if (_buildingLevelId < Levels.Length - 1)
        {
            UpgradeAction();
        }
    }

    public SavedBuilding Save() => new SavedBuilding(this);

    public bool IsMaxUpgraded => _buildingLevelId >= Levels.Length-1;
    public event Action<BaseBuilding> BuildingClickedEvent;
    
    public void Upgrade() {
        var current = Levels[_buildingLevelId];

        // Without enough gold the bank is opened and NotEnoughtGoldEvent fires; no gold is spent
        // and the level stays.
        if (!Game.Data.GameStatus.IsEnoughGold(current.Cost))
        {
            var city = CityController.GetInstance();
            city.OnShowBank();
            
            NotEnoughtGoldEvent.Invoke();
            return;
        }
        
        Game.Data.GameStatus.GoldPoints -= current.Cost;
        
        _buildingLevelId++;
        SetLevel(_buildingLevelId);
        ToggleUpgradable();
        UpgradeEvent.Invoke();
    }

    public void ToggleUpgradable()
    {
        BuildingLevel next = Levels[_buildingLevelId] ;
        // Example: with 3 levels at index 2 the building is maxed, so the check below hides the
        // marker even when gold suffices.
        bool toggle =  _buildingLevelId < Levels.Length && Game.Data.GameStatus.IsEnoughGold(next.Cost);
        Debug.Log(this);
        _upgradeIndicator.SetActive(toggle);
        if (IsMaxUpgraded)
        {
            _upgradeIndicator.SetActive(false);
        }
    }
    public void SetLevel(int levelId) {
        // Out-of-range levels clamp to the last one: with 3 levels, SetLevel(5) shows level index
        // 2.
        if (levelId >= Levels.Length) {
            levelId = Levels.Length - 1;
        }

        _buildingLevelId = levelId;
        var level = Levels[levelId];
        var img = gameObject.GetComponent<Image>();
        img.sprite = level.Sprite;
        img.SetNativeSize();
        ToggleUpgradable();
    }

    public int GetLevel() => _buildingLevelId;

    public ConfirmationDialogue GetDialogue() => FindObjectOfType<ConfirmationDialogue>();

    public void Start() {
        if (_dialogue == null) {
            _dialogue = GetDialogue();
        }
    }

    public void Confirm(string text, Action y, Action n) {
    }


    private void UpgradeAction()
    {
        if (BuildingClickedEvent != null)
        {
            BuildingClickedEvent(this);
        }
        // The marker is hidden on click; ToggleUpgradable shows it again after an upgrade or level
        // change.
        _upgradeIndicator.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Level stores the index from GetLevel. The parameterless constructor lets serializers create
    /// an instance, which keeps the default of 1.
    /// </summary>
    [Serializable]
    public class SavedBuilding
    {
        [SerializeField]
        public int Level = 1;

        public SavedBuilding(BaseBuilding building)
        {
            Level = building.GetLevel();
        }

        public SavedBuilding()
        {
        }
    }
}
