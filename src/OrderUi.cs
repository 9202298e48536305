/*
 * Handles order completion and running out of moves: OnComplete sets _isEnding, plays the "order"
 * sound and clears the flag after a 0.3-second pause. OnOutOfMoves sets state to SAD and shows the
 * out-of-moves dialogue a second later unless the controller reports a win. Other coroutines poll
 * _isEnding until that sequence finishes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UI;
using UI.Orders;
using UnityEngine;

public class OrderUi : MonoBehaviour
{
    public OrderContainerView OrderContainerView;

    public GameObject OutOfMovesDialogue;
    public GameObject TryAgainDialogue;

    private bool _isEnding;

    private readonly Vector3 _scale = new Vector3(1.5f, 1.5f, 1f);

    private const int IDLE = 0;
    private const int SAD = 1;
    public int state = IDLE;

    private IEnumerator Wait()
    {
        while (true)
        {
            yield return new WaitForSeconds(10f);
            // While an ending runs, this polls every 2 seconds before the next 10-second wait
            // starts.
            while (_isEnding)
            {
                yield return new WaitForSeconds(2f);
            }
        }
    }
    
    private IEnumerator EBindAnimation(Spine.Unity.SkeletonDataAsset asset)
    {
        // Polls every 0.1 seconds until any running ending sequence clears _isEnding.
        while (_isEnding)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    public void BindAnimation(Spine.Unity.SkeletonDataAsset asset)
    {  
        StartCoroutine(EBindAnimation(asset));
    }
    
    private IEnumerator ShowCoins()
    {
        yield return new WaitForSeconds(0.3f);
    }
    
    private IEnumerator End()
    {
        AudioManager.Main.PlayNewSound("order");
        // The flag is cleared only after ShowCoins finishes its 0.3-second delay.
        yield return ShowCoins();
        _isEnding = false;
        
    }
    void Start()
    {
        StartCoroutine(Wait());
    }

    public void OnComplete()
    {
        _isEnding = true;
        StartCoroutine(End());
    }

    public void OnMovesRestored()
    {
        state = IDLE;
    }

    public void OnOutOfMoves()
    {
        state = SAD;
           
        Debug.Log("Time out of moves" + Time.time);
        StartCoroutine(WaitForMsgBox());
    }

    IEnumerator WaitForMsgBox()
    {
        yield return new WaitForSeconds(1f);
        // Win is read after the one-second delay, so a win reported within that second keeps the
        // dialogue hidden.
        if (!GameView.Instance.app.controller.Win)
        {
            OutOfMovesDialogue.SetActive(true); 
        }

    } 
}
