using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays animation sequences on the main scene's models and camera. Positions are given on the
/// ground plane: an order's Vector is (x, z).
/// </summary>
public class ModelsSceneManager : MonoBehaviour
{
    public static ModelsSceneManager Instance;

    /// <summary>
    /// The models an order names, found by their object names.
    /// </summary>
    public Transform[] m_models = new Transform[0];
    public TalkBubbleBehaviour m_talkBubble;
    public GameObject m_constructionEffect;

    void Awake()
    {
        Instance = this;
    }

    public void PlaySequence(AnimationSequence sequence)
    {
        StartCoroutine(PlaySequenceCoroutine(sequence));
    }

    /// <summary>
    /// Orders run one after another; a move, a camera move and an animation take Value seconds,
    /// Wait waits Value seconds, NextSequence plays the named sequence through, the others are instant.
    /// </summary>
    IEnumerator PlaySequenceCoroutine(AnimationSequence sequence)
    {
        foreach (AnimationOrder order in sequence.Orders)
        {
            Transform model = order.Type == OrderType.CameraMovement
                ? CameraTouchManager.instance._camera.transform
                : Array.Find(m_models, m => m.name == order.Name);
            switch (order.Type)
            {
                case OrderType.Wait:
                    yield return new WaitForSeconds(order.Value);
                    break;
                case OrderType.MoveToPosition:
                case OrderType.CameraMovement:
                    model.DOMove(new Vector3(order.Vector.x, model.position.y, order.Vector.y), order.Value);
                    yield return new WaitForSeconds(order.Value);
                    break;
                case OrderType.MoveDistance:
                    model.DOMove(model.position + new Vector3(order.Vector.x, 0, order.Vector.y), order.Value);
                    yield return new WaitForSeconds(order.Value);
                    break;
                case OrderType.InstantPosition:
                    model.position = new Vector3(order.Vector.x, model.position.y, order.Vector.y);
                    break;
                case OrderType.Turn:
                    // Value is the heading in degrees about the vertical axis.
                    model.localEulerAngles = new Vector3(model.localEulerAngles.x, order.Value, model.localEulerAngles.z);
                    break;
                case OrderType.PlayAnimation:
                    model.GetComponent<Animator>().enabled = true;
                    yield return new WaitForSeconds(order.Value);
                    break;
                case OrderType.ShowTalkBubble:
                    ShowTalkBubble();
                    break;
                case OrderType.HideTalkBubble:
                    HideTalkBubble();
                    break;
                case OrderType.PlayDialog:
                    DialogueManager.instance.SetDialogue(sequence.Dialogue);
                    break;
                case OrderType.PlaySomeTimeLater:
                    SomeTimeLater.instance.Play(sequence.Task);
                    break;
                case OrderType.NewDay:
                    NewDay.instance.Play();
                    break;
                case OrderType.UpdateGame:
                    UpdateGameWindow.instance.OpenWindow();
                    break;
                case OrderType.Save:
                    SaveManager.instance.Save();
                    break;
                case OrderType.NextSequence:
                    yield return PlaySequenceCoroutine(Resources.Load<AnimationSequence>("Sequences/" + order.Name));
                    break;
            }
        }
    }

    public void ShowTalkBubble()
    {
        m_talkBubble.Show();
    }

    public void HideTalkBubble()
    {
        m_talkBubble.Hide();
    }

    public void PlayConstructionAnimation(Vector3 position)
    {
        StartCoroutine(ConstructionCoroutine(Instantiate(m_constructionEffect, position, Quaternion.identity)));
    }

    IEnumerator ConstructionCoroutine(GameObject effect)
    {
        yield return new WaitForSeconds(2f);
        Destroy(effect);
    }
}
