/*
 * Speech bubble that copies a target's position every frame and pops in or out with a 0.5 s scale
 * tween and a sound. Awake hides it silently.
 */
using UnityEngine;
using DG.Tweening;

public class TalkBubbleBehaviour : MonoBehaviour
{
    [SerializeField] Transform _follow;
    [SerializeField] SpriteRenderer _sprite;

    [SerializeField] AudioSource _audio;

    void Awake()
    {
        Hide(false);
    }

    void Update()
    {
        transform.position = _follow.position;
    }

    public void Hide(bool playSound = true)
    {
        _sprite.enabled = false;
        transform.DOScale(Vector3.zero, 0.5f);
        if(playSound) _audio.Play();
    }

    public void Show()
    {
        _sprite.enabled = true;
        transform.DOScale(Vector3.one, 0.5f);
        _audio.Play();
    }
}
