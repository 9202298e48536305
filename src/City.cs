/*
 * A city scene's set of buildings. Init wires each building to the shared GameStatus data,
 * restores its level, and forwards clicks and upgrades as city events. After every upgrade the
 * city checks whether all buildings are maxed. If so, it unlocks the next entry in
 * GameStatus.Cities and raises UnlockNext with that index. SavedCity is the XML-serializable
 * snapshot of lock state and building levels; Export writes it and LoadFromSaved reads it back.
 */
using System;
using System.Xml.Serialization;
using Game.Data;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;


public class City : MonoBehaviour
{
    public bool Locked = false;

    public class SavedCity
    {
        [XmlAttribute("Available")]
        public bool Available;

        [XmlAttribute("Name")]
        public string Name;
        public BaseBuilding.SavedBuilding[] SavedBuildings;

        public SavedCity(City city, string name) : this(city)
        {
            Name = name;
        }

        public SavedCity(City city)
        {
            // Name comes from the active scene, not the city object; the two-argument constructor
            // then replaces it with the given name.
            Name = SceneManager.GetActiveScene().name;
            Available = !city.Locked;
            SavedBuildings = new BaseBuilding.SavedBuilding[city.Buildings.Length];

            for (var i = 0; i < city.Buildings.Length; i++)
            {
                // Null building slots leave null entries, which keeps indices aligned with
                // Buildings.
                if (city.Buildings[i] == null)
                {
                    continue;
                }

                SavedBuildings[i] = city.Buildings[i].Save();
            }

        }

        public SavedCity()
        {
        }
    }

    public Building[] Buildings;

    public Spine.Unity.SkeletonGraphic[] Citizens;

    public event Action<BaseBuilding> BuildingClickedEvent;
    public event Action<BaseBuilding> BuildingUpgradedEvent;

    public string Name = string.Empty;
    [NonSerialized]
    private ConfirmationDialogue _dialogue;

    [NonSerialized]
    private ConfirmationDialogue _not_enought_money_dialogue;

    private int _selfIndex = -1;
    public Image Transit;
    public IntUnityEvent UnlockNext = new IntUnityEvent();
    public UnityEngine.Events.UnityEvent CityNotEnoughMoney;

    public City()
    {
        OnCreate();
    }

    public void LoadFromSaved(SavedCity saved)
    {
        // Loops over the saved array, so Buildings must have at least as many slots; null slots
        // are skipped.
        for (var i = 0; i < saved.SavedBuildings.Length; i++)
        {
            if (Buildings[i] == null)
            {
                continue;
            }
            Buildings[i].SetLevel(saved.SavedBuildings[i].Level);
        }

        Locked = !saved.Available;
    }


    public SavedCity Save(City city)
    {
        return new SavedCity(city);
    }

    public void Export(string datapath)
    {
        var sc = this.Save(this);

        var xmlSer = new System.Xml.Serialization.XmlSerializer(typeof(SavedCity), new Type[] { });
        // FileMode.Create overwrites any existing file at datapath.
        var fs = new System.IO.FileStream(datapath, System.IO.FileMode.Create);
        xmlSer.Serialize(fs, sc);
        fs.Close();
    }

    public void Import()
    {
    }

    public bool CheckAllDone()
    {
        var all_done = true;
        foreach (var building in Buildings)
        {
            if (building != null)
            {
                // A building counts as done at its last level index; null slots are ignored, so a
                // city with no buildings counts as done.
                if (building.GetLevel() < building.Levels.Length - 1)
                {
                    all_done = false;
                    break;
                }
            }
        }

        return all_done;
    }

    public void BindDialogue(ConfirmationDialogue dialogue)
    {
        _dialogue = dialogue;
    }

    public void Unlock()
    {
        Debug.Log(_selfIndex);
        // Only a city that got an index through Init, and is not the last city, can unlock a
        // successor. Example: with 3 cities, index 1 unlocks index 2, while index 2 does nothing.
        if (_selfIndex != -1 && _selfIndex < Game.Data.GameStatus.Cities.Length -1 && Game.Data.GameStatus.Cities[_selfIndex+1] != null)
        {
            var index = _selfIndex + 1;
            if (Game.Data.GameStatus.Cities[index] != null)
                Game.Data.GameStatus.Cities[index].Locked = false;
            UnlockNext.Invoke(index);
        }
    }

    public void OnNotEnoughGold()
    {
        CityNotEnoughMoney.Invoke();
    }
    
    public void Init(int selfIndex = -1)
    {
        if (selfIndex < 0)
        {
            return;
        }
        // Missing save data for this slot is filled in first, because the reads below index
        // straight into it.
        if (GameStatus.Cities[selfIndex] == null)
        {
            GameStatus.FailSaveFillCity(selfIndex);
        }
        Locked = GameStatus.Cities[selfIndex].Locked;
        _selfIndex = selfIndex;
        var city = GameStatus.Cities[selfIndex];
        for (var i = 0; i < Buildings.Length; i++)
        {
            if (Buildings[i] == null)
            {
                continue;
            }

            var building = Buildings[i];
            // Saved buildings are matched by array position, so the saved Buildings must line up
            // with this array.
            var savedbuilding = city.Buildings[i];
            
            // Each upgrade checks for completion, notifies listeners, then starts the save
            // coroutine on the CityController instance.
            building.UpgradeEvent.AddListener(() =>
            {
                OnBuildingUpgrade();
                if (BuildingUpgradedEvent != null)
                {
                    BuildingUpgradedEvent(building);
                }

                CityController.GetInstance().StartCoroutine(GameStatus.Save());
            });
            // Ids are 1-based: slot 0 gets Id 1.
            building.Id = i + 1;
            building.SetLevel(savedbuilding.Level);
            building.BuildingClickedEvent += OnBuildingClicked;
        }
    }

    private void OnBuildingClicked(BaseBuilding building)
    {
        if (BuildingClickedEvent != null)
        {
            BuildingClickedEvent(building);
        }
    }
    private void Start() {
        
    }

    
    
    public void OnComplete() {
        
    }

    private void OnBuildingUpgrade()
    {

        if (CheckAllDone())
        {
            Unlock();
        }
    }
    private void OnCreate()
    {
        
        Import();
    }

    private void OnDestroy()
    {
    }

    private void OnApplicationQuit()
    {
    }

    private void Update()
    {
    }
}
