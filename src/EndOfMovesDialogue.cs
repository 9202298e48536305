/*
 * Drives a slide-in panel for when the player has no moves left. Start writes per-order collected
 * counts and wires the free button. Once the store and game status are ready, it shows the
 * subscription price, wires its buy button and subscribes to move events. Show only queues
 * DelayedShow on the board's fall-finish event, which slides the container in from the off-screen
 * X. Hide cancels that queue, slides the container out and deactivates it. Each frame Update
 * refreshes the boost and ad controls and, while no moves remain, the restore countdown text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using Game.Data;
using Alvevo.Purchasing;
using MVC;

public class EndOfMovesDialogue : MonoBehaviour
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
    public Text collected;
    public Text timerField;
    public Button freeButton;
    public Text watchVideoText;
    public Button buyButton;

    public Transform freeContainer;
    public Transform adsContaier;

    bool _counting;
    bool _showing;

    RectTransform _container;

    float _positionX;

    public PurchasableView SubscriptionView;
    public Button RestorePurchaseButton;

    /// <summary>
    /// {0} is the move count and {1} the time left as HH:MM:SS, e.g. "+5 moves: 01:02:03".
    /// </summary>
    string _movesText = "+{0} moves: {1}";
    /// <summary>
    /// Local X used as the off-screen position, both as the start of a slide-in and as the end of a
    /// slide-out.
    /// </summary>
    float _offest = -2000f;

    float speed = 1;

    IEnumerator Start()
    {
        GameModel model = FindObjectOfType<GameModel>();
        OrderUi orderUI = FindObjectOfType<OrderUi>();

        // One line per order, e.g. total 20 with "5" left shows "Collected 15/20".
        collected.text = string.Empty;
        for (int i = 0; i < model.levels.orderCounts.Length; i++)
        {
            int totalForLevel = model.levels.orderCounts[i];
            // Count.text is parsed as an integer, so a non-numeric order label throws a
            // FormatException here.
            int collectedForLevel = totalForLevel - (Convert.ToInt32(orderUI.OrderContainerView.views[i].Count.text));
            collected.text += "Collected " + collectedForLevel + "/" + totalForLevel + "\n";
        }

        freeButton.onClick.AddListener(FreeBoost);
        freeButton.onClick.AddListener(() =>
        {
            Debug.Log("Free Button Added");
        });

        Debug.Log("FREE BUTTON ADDED");

        // Waits frame by frame, because the price lookup and the move listeners below need both
        // the store and game status to be ready.
        while (!Bank.BankManager.Instance.Store.Ready || !GameStatus.IsReady())
        {
            yield return null;
        }

        Bank.Subscription subscription = Bank.BankManager.Instance.Subscription;

        PurchasableView subsView = this.SubscriptionView;

        subsView.Price.text = Bank.BankManager.Instance.Store.GetPriceStr(subscription.ProductId);
        subsView.BuyButton.onClick.AddListener(() => {
            Bank.BankManager.Instance.Store.TryBuy(subscription);
        });

        _container = Container.GetComponent<RectTransform>();
        // The container's current anchored X is kept as the on-screen resting position that
        // DelayedShow slides back to.
        _positionX = _container.anchoredPosition.x;
        // Sets the initial visibility from the current move count before any move event listener
        // is attached.
        OnToggle();

        GameStatus.OutOfMoves.AddListener(OnShow);
        GameStatus.MovesRestored.AddListener(OnHide);
        GameStatus.CurrentMovesChanged.AddListener(OnToggle);
    }

    public void FakeSubscription()
    {
        GameStatus.MakeFake();
    }

    /// <summary>
    /// Runs on every moves change: with moves left it slides out at speed 1, otherwise it queues a
    /// show for the next fall end, e.g. CurrentMoves 0 calls Show(0).
    /// </summary>
    void OnToggle()
    {
        if (GameStatus.CurrentMoves > 0)
        {
            _counting = false;
            Hide(1);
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
        HSM.FinishFallEvent.RemoveListener(DelayedShow);
    }

    void OnShow()
    {
        Show();
    }

    void OnHide()
    {
        Hide();
    }

    /// <summary>
    /// Boost and ad controls refresh every frame, but the countdown text updates only while no
    /// moves remain.
    /// </summary>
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
    /// Skipped while the container is inactive. With at least one boost, the free section shows and
    /// the button is clickable. With none, the ad section and video label show, and the button is
    /// clickable only when an ad video is ready.
    /// </summary>
    void UpdateInfo()
    {
        if (!Container.gameObject.activeSelf)
        {
            return;
        }

        bool hasBoosts = GameStatus.Boosts > 0;

        freeContainer.gameObject.SetActive(hasBoosts);
        watchVideoText.gameObject.SetActive(!hasBoosts);

        if (hasBoosts)
        {
            freeButton.interactable = true;
        }
        else 
        {
            freeButton.interactable = AdManager.VideoIsReady;
        }

        adsContaier.gameObject.SetActive(!hasBoosts);


        if (hasBoosts) 
        {
        }

    }

    void UpdateTimerText()
    {
        // Each part is zero-padded, so 1h 2m 3s gives 01:02:03; TimeSpan.Hours leaves out whole
        // days.
        TimeSpan timeSpan = GameStatus.GetTimeLeft();
        timerField.text = string.Format(
            _movesText,
            GameStatus.Moves,
            timeSpan.Hours.ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2"));

        // Also slides the panel out if moves came back between events.
        if (GameStatus.CurrentMoves > 0)
        {
            Hide(1);
        }
    }

    void FreeBoost()
    {
        Boost();
    }

    public void ShowAd(string zone = "")
    {
        AdManager.ShowAd();
    }

    /// <summary>
    /// Spends a stored boost when one exists; at 0 boosts the only path is showing an ad.
    /// </summary>
    void Boost()
    {
        if (GameStatus.Boosts > 0) 
        {
            GameStatus.MakeBoost();
            return;
        }
        ShowAd(string.Empty);
    }

    /// <summary>
    /// Runs once per queued show: it unsubscribes itself first, so later fall ends don't replay it.
    /// If the container is already active, it only slides back to rest. Otherwise a zero-duration
    /// tween snaps it off-screen, then on completion it is activated and slid in. _showing blocks
    /// new queues until that completes.
    /// </summary>
    public void DelayedShow()
    {
        HSM.FinishFallEvent.RemoveListener(DelayedShow);
        if (Container.gameObject.activeSelf)
        {
            Container.DOLocalMoveX(_positionX, speed);
            return;
        }

        _showing = true;
        Container.DOLocalMoveX(_offest, 0f).OnComplete(()=> 
        {
            Container.gameObject.SetActive(true);
            Container.DOLocalMoveX(_positionX, speed);
            _showing = false;
        });
    }

    public IEnumerator WaitForIdle()
    {
        GameView view = FindObjectOfType<GameView>();
        // Polls once per frame until the controller's state machine reports Idle.
        while (view.app.controller.hsm.GetCurrentState() != HSM.State.Idle)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Moves nothing itself: it only subscribes DelayedShow to the fall-finish event, and returns
    /// while a slide-in is in progress.
    /// </summary>
    private void Show(float speed = 1)
    {
        if (_showing)
        {
            return;
        }
        HSM.FinishFallEvent.AddListener(DelayedShow);
    }

    private void Hide(float speed = 1)
    {
        // Clears the flag so a later Show can queue again even mid-slide, and drops a show still
        // queued for the fall end.
        _showing = false;
        HSM.FinishFallEvent.RemoveListener(DelayedShow);

        // An inactive container is already hidden, so no slide-out tween starts.
        if (!Container.gameObject.activeSelf)
        {
            return;
        }

        Container.DOLocalMoveX(_offest, speed).OnComplete(()=> 
        {
            Container.gameObject.SetActive(false);
        });
    }
}
