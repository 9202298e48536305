/*
 * Builds and navigates the city map. Start instantiates one City per prefab from Factory, wires
 * each city's events and a matching panel button, opens the highest unlocked city, and then
 * creates the bank dialogue and the upgrade indicator. Navigation by buttons, panel dots and touch
 * swipes all ends in ShowCity, which swaps the active city, keeps CityIndex and the saved city
 * index in step, and refreshes the lock overlay. Selecting a building moves a shared upgrade
 * indicator over it, and upgrades rebuild the saved city list. Gold changes refresh the coin
 * label, save the status and re-evaluate which buildings can be upgraded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tutorial;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CityController : MonoBehaviour
{
    /// <summary>
    /// Cached by GetInstance on first use.
    /// </summary>
    private static CityController _instance;
    public List<CityButton> CityButtons = new List<CityButton>();
    public GameObject Locker;
    public Button PlayButton;
    public Button PrevButton;
    public Button NextButton;
    public Text Coins;
    public ConfirmationDialogue Dialogue;
    public NotEnoughMoneyDialogue NotEnoughMoneyDialogue;
    public GameObject UiLayer;
    public Transform OverlayContainer;
    public Image FadeImage;
    public int CityIndex;
    public static UnityEvent ChangeCityEvent = new UnityEvent();
    public static UnityEvent LoadedEvent = new UnityEvent();
    public static UnityEvent Upgrade = new UnityEvent();
    public GameObject CityPointsPanel;
    public CityButton CityButton;
    public List<CityButton> PanelButtons;
    public GameObject UpgradeableIndicatorPrefab;
    public UpgradeIndicator UpgradeIndicatorPrefab;
    public GameObject UpgradeEffect;
    public BankDialogue bankDialoguePrefab;

    private UpgradeIndicator _indicator;
    private Vector2 _indicatorPosition;
    /// <summary>
    /// One instance per city prefab, in prefab order, filled by MakeCities and indexed by
    /// CityIndex.
    /// </summary>
    public City[] _instances;

    /// <summary>
    /// FadeImage moves 200 units per 0.01 s step, so a 1080-wide slide takes six steps.
    /// </summary>
    private float _fade_speed = 200f;
    private float _fade_time = 0.01f;
    private float _width = 1080;
    private BankDialogue _bank;
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    public UnlockDialogue unlockDialogue;

    /// <summary>
    /// Looks the controller up in the scene the first time and returns the cached reference
    /// afterwards.
    /// </summary>
    public static CityController GetInstance()
    {
        if (_instance == null)
            _instance = FindObjectOfType<CityController>();
        return _instance;
    }

    public City[] GetCityInstances()
    {
        return _instances;
    }

    public void Save()
    {
        
    }

    /// <summary>
    /// _bank is created in CreateUI at the end of Start, so this must not be called before Start
    /// has run.
    /// </summary>
    public void OnShowBank()
    {
        _bank.gameObject.SetActive(true);
    }

    public void ShowNotEnoughMoneyDialogue()
    {
        NotEnoughMoneyDialogue.Show();
    }

    /// <summary>
    /// Called from Update every frame. It compares the first touch's start and end positions and
    /// treats a horizontal movement of more than 10 pixels as a swipe: a leftward swipe goes to
    /// Prev and a rightward swipe goes to Next. Vertical movement is ignored.
    /// </summary>
    public void TouchSwipe()
    {
        float dragLength = 10f;
        
        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);
            if(t.phase == TouchPhase.Began)
            {
                firstPressPos = new Vector2(t.position.x, t.position.y);
            }
            if(t.phase == TouchPhase.Ended)
            {
                secondPressPos = new Vector2(t.position.x, t.position.y);
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                
                Debug.Log(currentSwipe);
               
                if (currentSwipe.x < 0 && currentSwipe.x < -dragLength)
                {
                    Prev();
                }
               
                if (currentSwipe.x > 0 &&  currentSwipe.x > dragLength)
                {
                    Next();
                }
            }
        }
    }

    /// <summary>
    /// Needs a city after the current one; on the last index this reaches past the end of
    /// _instances.
    /// </summary>
    public void UnlockNext()
    {
        _instances[CityIndex + 1].GetComponent<City>().Locked = false;
    }

    /// <summary>
    /// Works like TouchSwipe but for the left mouse button, with a larger threshold of 200 pixels.
    /// </summary>
    public void MouseSwipe()
    {
        float dragLength = 200f;

        if (Input.GetMouseButtonDown(0))
        {
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

            Debug.Log(currentSwipe);
            if (currentSwipe.x < 0 && currentSwipe.x < -dragLength)
            {
                Debug.Log("1");
                Prev();
            }

            if (currentSwipe.x > 0 && currentSwipe.x > dragLength)
            {
                Debug.Log("2");
                Next();
            }

        }
    }

    private void Update()
    {
        TouchSwipe();
    }

    /// <summary>
    /// Slides FadeImage in from the right. It starts at x = 1080 and moves 200 left each step,
    /// giving 880, 680, 480, 280, 80 and then 0 after clamping. Only then does it run the optional
    /// callback.
    /// </summary>
    public IEnumerator FadeOut(Action callback = null)
    {
        FadeImage.rectTransform.localPosition = new Vector3(_width,0,0);
        
        Vector3 startpos = FadeImage.rectTransform.localPosition;
        startpos.x = _width;
        FadeImage.rectTransform.localPosition = startpos;
       
        while (FadeImage.rectTransform.localPosition.x > 0)
        {
            Vector3 pos = FadeImage.rectTransform.localPosition;
            pos -= new Vector3(_fade_speed, 0, 0);
            if (pos.x < 0)
            {
                pos.x = 0;
               
            }
            FadeImage.rectTransform.localPosition =pos;
        
            yield return new WaitForSeconds(_fade_time);
        }

        if (callback != null)
            callback();
        FadeImage.rectTransform.localPosition=new Vector3(0,0,0);
    }

    public void Lock()
    {
        var pos = Locker.transform.localPosition;
        pos.x = 0;
        Locker.gameObject.SetActive(true);
        PlayButton.gameObject.SetActive(false);
    }

    public void Unlock()
    {
        Locker.gameObject.SetActive(false);
        PlayButton.gameObject.SetActive(true);
    }

    public void CheckLocked()
    {
        bool locked = Game.Data.GameStatus.Cities[CityIndex].Locked;
        
        if (!locked)
        {
            Unlock();
        }
        else
        {
            Lock();
        }
        
    }

    /// <summary>
    /// Slides FadeImage left until it passes its own width, then jumps it to the mirrored position
    /// on the right. With a width of 1080 and a start at 0, it steps down to -1200, stops there and
    /// ends at x = 1200.
    /// </summary>
    public IEnumerator FadeIn()
    {
        while (FadeImage.rectTransform.localPosition.x > -FadeImage.rectTransform.sizeDelta.x)
        {
            Vector3 pos = FadeImage.rectTransform.localPosition;
            pos -= new Vector3(_fade_speed, 0, 0);
            FadeImage.rectTransform.localPosition = pos;
          
            yield return new WaitForSeconds(_fade_time);
        }

        FadeImage.rectTransform.localPosition = new Vector3(-FadeImage.rectTransform.localPosition.x, 0, 0);
    }
    /// <summary>
    /// Skipped entirely while the tutorial is waiting. When the coroutine is started, the code
    /// before the yield runs at once, so CityIndex, the lock state and the saved index update
    /// immediately. ChangeCityEvent fires one frame later.
    /// </summary>
    public IEnumerator ShowCity(int index)
    {
        if (TutorialContainer.waiting)
        {
            yield break;
        }
        // The first call comes from MakeCities before CreateUI has created the indicator, so it
        // can still be null here.
        if (_indicator != null)
        {
            _indicator.gameObject.SetActive(false);
        }
        
        foreach (var button in PanelButtons)
        {
            button.Deactivate();
        }
        PanelButtons.ElementAt(index).Activate();
        
        Debug.Log("set pos");

        // The previously shown city is hidden before the new one is enabled; when index equals
        // CityIndex, the same city ends up active.
        _instances[CityIndex].gameObject.SetActive(false);
        _instances[index].gameObject.SetActive(true);
        RectTransform rt = _instances[index].GetComponent<RectTransform>();
        // Zeroing both offsets stretches the city to fill its parent rect.
        rt.offsetMax = new Vector2(0, 0);
        rt.offsetMin = new Vector2(0, 0);
        // CityIndex must change before CheckLocked, which reads the saved lock flag at that index.
        CityIndex = index;
        CheckLocked();
        Game.Data.GameStatus.CityIndex = index;
        yield return null;
        ChangeCityEvent.Invoke();
    }

    public void OpenGame()
    {
        StartCoroutine(FadeIn());
        GameSceneManager.Instance.LoadScene("mvc");
    }

    /// <summary>
    /// Wraps around: from index 0 it goes to the last prefab, which is index 4 when there are five
    /// prefabs.
    /// </summary>
    public void Prev()
    {
        int newIndex = CityIndex - 1;
        if (newIndex < 0)
        {
            newIndex = Factory.Instance.CitiesPrefabs.Length - 1;
        }
        StartCoroutine(ShowCity(newIndex));
    }

    /// <summary>
    /// Wraps from the last prefab back to index 0.
    /// </summary>
    public void Next()
    {
        
        int newIndex = CityIndex + 1;
        if (newIndex == Factory.Instance.CitiesPrefabs.Length)
        {
            newIndex = 0;
        }
        StartCoroutine(ShowCity(newIndex));
    }

    /// <summary>
    /// Listener for GoldChanged, registered in Start and removed in OnDisable.
    /// </summary>
    private void UpdateGold()
    {
        Coins.text = Game.Data.GameStatus.GoldPoints.ToString();
        StartCoroutine(Game.Data.GameStatus.Save());
        Building[] buildings = _instances[CityIndex].Buildings;
        foreach (Building b in buildings)
        {
            if (b != null)
                b.ToggleUpgradable();
        }
    }

    public City GetCurrentCity()
    {
        return _instances[CityIndex];
    }
    private void Start()
    {
        Coins.text = Game.Data.GameStatus.GoldPoints.ToString();
        Game.Data.GameStatus.GoldChanged.AddListener(UpdateGold);
        PlayButton.onClick.AddListener(OpenGame);
        NextButton.onClick.AddListener(Next);
        PrevButton.onClick.AddListener(Prev);
        MakeCities();
    }

    /// <summary>
    /// Prefabs are created in order, so index i matches the panel button, the City.Init index and
    /// the saved city slot.
    /// </summary>
    private void MakeCities()
    {
        int lastUnlocked = 0;
        _instances = new City[Factory.Instance.CitiesPrefabs.Length];
        for (int i = 0; i < _instances.Length; i++)
        {
            
            _instances[i] = Instantiate(Factory.Instance.CitiesPrefabs[i], transform);
            // Moving each new city to the first sibling keeps it behind the controller's other
            // children.
            _instances[i].transform.SetAsFirstSibling();
            City city = _instances[i].GetComponent<City>();
            city.BindDialogue(Dialogue);
            city.Init(i);
            _instances[i].gameObject.SetActive(false);
            // The first city is always forced unlocked, both on the instance and in the saved
            // status.
            if (i == 0)
            {
                city.Locked = false;
                Game.Data.GameStatus.Cities[0].Locked = false;
            }

            city.CityNotEnoughMoney.AddListener(ShowNotEnoughMoneyDialogue);
            city.BuildingClickedEvent += OnBuildingSelect;
            city.BuildingUpgradedEvent += OnBuildingUpgraded;
            city.UnlockNext.AddListener(index =>
            {

                string cityName = _instances[index].Name;
                string transitName = _instances[index].Name;
                Image transitIcon = _instances[index].Transit;
                unlockDialogue.Show(cityName, transitName, transitIcon);
                Next();
            });


            CityButton cityButton = Instantiate(CityButton, CityPointsPanel.transform);
            CityButtons.Add(cityButton);
            if (i != 0)
            {
                cityButton.Deactivate();
            }
            PanelButtons.Add(cityButton);
            // The loop variable is copied so each button's listener keeps its own index instead of
            // the final value of i.
            int _index = i;
            cityButton.GetComponent<Button>().onClick.AddListener(()=> { StartCoroutine(ShowCity(_index)); });

            // lastUnlocked ends as the highest index whose city is unlocked, and that city is the
            // one shown first.
            if (!city.Locked)
            {
                lastUnlocked = i;
            }
           
        }
        StartCoroutine(ShowCity(lastUnlocked));
        Debug.Log(lastUnlocked);
        // When the prefab count differs from the saved list, SaveCities rebuilds the saved list
        // with one entry per city.
        if (_instances.Length != Game.Data.GameStatus.Cities.Length)
        {
            SaveCities();
        }
        CreateUI();
        LoadedEvent.Invoke();
    }

    private void CreateUI()
    {
        _bank = Instantiate(bankDialoguePrefab);
        _bank.transform.SetParent(UiLayer.transform, false);
        _bank.transform.SetAsLastSibling();
        _bank.gameObject.SetActive(false);
        _indicator = Instantiate(UpgradeIndicatorPrefab);
        _indicatorPosition = _indicator.GetComponent<RectTransform>().anchoredPosition;
        _indicator.transform.SetParent(transform, false);
        _indicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the upgradable markers of the current city's buildings. For a building not yet at
    /// max level, it places the indicator over that building and fills it with the building's data.
    /// </summary>
    private void OnBuildingSelect(BaseBuilding building)
    {
        Building[] buildings = _instances[CityIndex].Buildings;

        foreach (Building b in buildings)
        {
            if (b != null)
                b.ToggleUpgradable();
        }

        if (building.IsMaxUpgraded)
        {
            _indicator.gameObject.SetActive(false);
            return;
        }
        // Parenting to the building first puts the indicator at its prefab anchored offset
        // relative to that building. Re-parenting to OverlayContainer then keeps that world
        // position while drawing it above the city.
        _indicator.transform.SetParent(building.GetTransform(), false);
        _indicator.GetComponent<RectTransform>().anchoredPosition = _indicatorPosition;
        _indicator.transform.SetParent(OverlayContainer);
        _indicator.gameObject.SetActive(true);
        _indicator.SetData(building);
    }

    private void OnBuildingUpgraded(BaseBuilding building)
    {
        Debug.Log("BUILDINGUPGRADE!!");
        // The effect is positioned inside the building and then moved to the overlay, so it keeps
        // its place but appears on top of the city.
        RectTransform upgradeEffect = Instantiate(UpgradeEffect, building.transform, false).GetComponent<RectTransform>();
        upgradeEffect.transform.SetParent(OverlayContainer);
        SaveCities();
        Upgrade.Invoke();
        
        Building[] buildings = _instances[CityIndex].Buildings;
        foreach (Building b in buildings)
        {
            if (b != null && !b.IsMaxUpgraded)
                return;
        }
    }

    private void OnDisable()
    {
        Game.Data.GameStatus.GoldChanged.RemoveListener(UpdateGold);
    }

    /// <summary>
    /// Rebuilds the saved city list from the live instances, with locks chained. City 0 is always
    /// unlocked, and each later city is unlocked only if the previous one reports CheckAllDone. For
    /// example, if city 0 is done and city 1 is not, city 1 is unlocked and city 2 is locked.
    /// </summary>
    private void SaveCities()
    {
        SerializedCity[] cities = new SerializedCity[_instances.Length];
        bool previousIsDone = false;
        for (int i = 0; i < cities.Length; i++)
        {
            City city = _instances[i].GetComponent<City>();
            if (i != 0)
            {
                city.Locked = !previousIsDone;
            }
            else
            {
                city.Locked = false;
            }


            previousIsDone = city.CheckAllDone();
            SerializedCity serializedCity = new SerializedCity
                {Locked = city.Locked, Buildings = new SerializedBuilding[city.Buildings.Length]};
            Debug.Log(i);
            for (int x = 0; x < city.Buildings.Length; x++)
            {
                Debug.Log(x);
                // Empty building slots stay null in the saved array, so saved indices line up with
                // the city's Buildings.
                if (city.Buildings[x] != null)
                    serializedCity.Buildings[x] = new SerializedBuilding {Level = city.Buildings[x].GetLevel()};
            }

            cities[i] = serializedCity;
        }

        Game.Data.GameStatus.Cities = cities;
        _instance = null;
    }

    private void OnDestroy()
    {}
}
