/*
 * Controls a slide-in panel for when moves run out. After the store and game status are ready, it
 * shows the subscription price, wires the buy and free buttons, keeps the resting X and subscribes
 * to move events. Showing slides the container in from the off-screen X at once. Hiding waits for
 * the board's fall-finish event, where Move slides it out and deactivates it. Each frame it
 * refreshes the free-boost and ad sections and, with no moves left, the restore countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using MVC;
using Game.Data;
using Alvevo.Purchasing;
using Bank;

public class OutOfMovesDialogue : MonoBehaviour
{
    public interface IMovesInterface
    {
        int GetMoves();
        int SetMoves();
        int RestoreMoves();

        DateTime GetDate();
        DateTime RestoreDate();
    }

    public Transform Container;
    public Text timerField;
    public Button freeButton;
    public Text freeText;
    public Button buyButton;

    public Transform freeContainer;
    public Transform adsContaier;

    bool _counting;
    bool _showing;

    public RectTransform _container;

    float _positionX;

    public PurchasableView SubscriptionView;

    string _movesText = "+{0} moves: {1}";
    /// <summary>
    /// {0} is the stored boost count, e.g. 2 gives "Free acceleration: 2".
    /// </summary>
    string _freeText = "Free acceleration: {0}";
    float _offest = -2000f;

    float speed = 1;

    System.Collections.IEnumerator Start()
    {
        // Setup reads store prices and game status, so it waits frame by frame until both report
        // ready.
        while (!BankManager.Instance.Store.Ready || !GameStatus.Ready)
        {
            yield return null;
        }

        Subscription subscription = BankManager.Instance.Subscription;

        PurchasableView subsView = this.SubscriptionView;

        subsView.Price.text = BankManager.Instance.Store.GetPriceStr(subscription.ProductId);
        subsView.BuyButton.onClick.AddListener(() => {
            BankManager.Instance.Store.TryBuy(subscription);
        });


        freeButton.onClick.AddListener(FreeBoost);
        // Shows the count as of Start; UpdateInfo and Boost keep it current afterwards.
        freeText.text = string.Format(_freeText, GameStatus.Boosts);

        // The public field is overwritten here with the container's own RectTransform, whose
        // anchored X becomes the resting position.
        _container = Container.GetComponent<RectTransform>();
        _positionX = _container.anchoredPosition.x;
        OnToggle();

        GameStatus.OutOfMoves.AddListener(OnShow);
        GameStatus.MovesRestored.AddListener(OnHide);
        GameStatus.CurrentMovesChanged.AddListener(OnToggle);
    }

    public void FakeSubscription()
    {
        Debug.Log("MAKE FAKE");
        GameStatus.MakeFake();
    }

    /// <summary>
    /// With moves left it queues a slide-out for the next fall end; with none it slides in at once
    /// through Show(0).
    /// </summary>
    void OnToggle()
    {
        Debug.Log("TOGGLE END MOVES: " + GameStatus.CurrentMoves);
        if (GameStatus.CurrentMoves > 0)
        {
            _counting = false;
            Hide();
        }
        else 
        {
            _counting = true;
            Show(0);
        }
    }

    /// <summary>
    /// Every listener is removed here, so none runs on the destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        GameStatus.OutOfMoves.RemoveListener(OnShow);
        GameStatus.MovesRestored.RemoveListener(OnHide);
        GameStatus.CurrentMovesChanged.RemoveListener(OnToggle);
        HSM.FinishFallEvent.RemoveListener(Move);
    }

    void OnShow()
    {
        Show();
    }

    void OnHide()
    {
        Hide();
    }

    void Update()
    {
        UpdateInfo();

        if (GameStatus.CurrentMoves > 0)
        {
           return;
        }

        UpdateTimerText();
    }

    /// <summary>
    /// Runs only while the container is active. The free section and label show when Boosts &gt; 0,
    /// the ad section otherwise, so only one of them is visible at a time.
    /// </summary>
    void UpdateInfo()
    {
        if (!Container.gameObject.activeSelf)
        {
            return;
        }

        bool hasBoosts = GameStatus.Boosts > 0;

        freeContainer.gameObject.SetActive(hasBoosts);
        freeText.gameObject.SetActive(hasBoosts);

        adsContaier.gameObject.SetActive(!hasBoosts);


        if (hasBoosts) 
        {
            freeText.text = string.Format(_freeText, GameStatus.Boosts);
        }

    }

    void UpdateTimerText()
    {
        TimeSpan timeSpan = GameStatus.GetTimeLeft();
        timerField.text = string.Format(
            _movesText,
            GameStatus.GetMoves(),
            timeSpan.Hours.ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2"));

        if (GameStatus.CurrentMoves > 0)
        {
            Hide();
        }
    }

    void FreeBoost()
    {
        Boost();
    }

    /// <summary>
    /// Spends a boost and refreshes the label when any remain; with 0 boosts it shows an ad
    /// instead.
    /// </summary>
    void Boost()
    {
        Debug.Log(GameStatus.Boosts);
        if (GameStatus.Boosts > 0) 
        {
            GameStatus.MakeBoost();
            freeText.text = string.Format(_freeText, GameStatus.Boosts);
        }
        else {
            AdManager.ShowAd();
        }
    }

    /// <summary>
    /// Returns while a slide-in is running, because _showing is cleared only in the tween's
    /// completion callback or by Hide.
    /// </summary>
    private void Show(float speed = 1)
    {
        if (_showing)
        {
            return;
        }

        // If already visible it slides back to the stored resting X.
        if (Container.gameObject.activeSelf)
        {
            Container.DOLocalMoveX(_positionX, speed);
            return;
        }

        // A zero-duration tween places the container off-screen first, so once activated it slides
        // in from there.
        _showing = true;
        Container.DOLocalMoveX(_offest, 0f).OnComplete(()=> 
        {
            Container.gameObject.SetActive(true);
            Container.DOLocalMoveX(_positionX, speed);
            _showing = false;
        });
    }

    /// <summary>
    /// Unsubscribes itself first, so only one fall end triggers the slide-out, then deactivates the
    /// container when the tween completes.
    /// </summary>
    public void Move()
    {
        HSM.FinishFallEvent.RemoveListener(Move);

        Container.DOLocalMoveX(_offest, speed).OnComplete(()=> 
        {
            Container.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Only queues Move for the next fall end, and only while the container is active; clearing
    /// _showing lets a later Show start again.
    /// </summary>
    private void Hide()
    {
        _showing = false;

        if (!Container.gameObject.activeSelf)
        {
            return;
        }

        HSM.FinishFallEvent.AddListener(Move);
    }
}
