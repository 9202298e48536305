using DG.Tweening;
using UnityEngine;

public class HighlightAnimation : MonoBehaviour
{
    [SerializeField] private RectTransform m_highlight;
    private Vector2 m_highlightDefaultPos;
    public float m_distance = 2000; 
    public float m_time = 4; 
    public bool m_playByDefault = true; 

    private void Awake()
    {
        m_highlightDefaultPos = m_highlight.anchoredPosition;    
    }

    public void PlayAnimation(float time)
    {
        // One-shot sweeps use the GameObject's instance id as the tween id, so replaying kills the
        // previous one-shot and restarts from the default position.
        DOTween.Kill(gameObject.GetInstanceID());
        m_highlight.anchoredPosition = m_highlightDefaultPos;
        m_highlight.DOAnchorPos(m_highlightDefaultPos + Vector2.right * m_distance, m_time).SetId(gameObject.GetInstanceID());
    }

    private void OnEnable() 
    {
        if(!m_playByDefault)
        {
            return;
        }

        // The loop always restarts from the recorded default position.
        m_highlight.anchoredPosition = m_highlightDefaultPos;
        // The looping sweep uses this component as its id, so disabling an instance kills only its
        // own loop.
        m_highlight.DOAnchorPos(m_highlightDefaultPos + Vector2.right * m_distance, m_time).SetLoops(-1).SetId(this);
    }

    private void OnDisable() 
    {
        // One-shot tweens from PlayAnimation carry the GameObject id, not this component, so they
        // are not killed here.
        DOTween.Kill(this);
    }
}
