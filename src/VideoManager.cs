/*
 * Plays an intro video with its audio while the main camera is off, and ends it either when the
 * video reaches its end or when EndVideo is called directly. Ending hides the video, re-enables
 * the camera and camera touch input, and grows a cut-out to its final size. When that tween
 * finishes, the first animation sequence plays and the whole object is deactivated.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class VideoManager : MonoBehaviour
{
    public RectTransform m_cutOut;
    public ulong m_cutFrame = 10;
    public float m_cutOutFinalSize;
    public float m_cutOutAnimationTime;

    [SerializeField]
    private GameObject m_skipButton;

    public AnimationSequence m_firstSequence;

    public VideoPlayer m_videoPlayer;
    public AudioSource m_audioPlayer;

    [HideInInspector]
    public bool m_isPlayingVideo;

    public static VideoManager instance;
    private void Awake()
    {
        instance = this;
        m_videoPlayer.loopPointReached += EndReached;
    }

    private void OnDestroy()
    {
        m_videoPlayer.loopPointReached -= EndReached;
    }

    public void StartVideo()
    {
        // With looping off, loopPointReached fires once at the end and leads to EndVideo.
        m_videoPlayer.isLooping = false;
        m_videoPlayer.Play();
        m_audioPlayer.Play();
        m_isPlayingVideo = true;
        m_videoPlayer.targetCameraAlpha = 1;

        m_cutOut.gameObject.SetActive(false);

        CameraTouchManager.instance._camera.enabled = false;

        SoundManager.instance.StopMusic();
    }

    public void DestroyVideo()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator SetVideoAlpha()
    {
        m_isPlayingVideo = false;

        m_cutOut.gameObject.SetActive(true);

        m_videoPlayer.gameObject.SetActive(false);

        // Game music starts 0.2 s after the video is hidden; the camera is re-enabled right after
        // the cut-out tween starts, not when it ends.
        yield return new WaitForSeconds(0.2f);

        SoundManager.instance.PlayGameBack();

        m_cutOut.DOSizeDelta(Vector2.one * m_cutOutFinalSize, m_cutOutAnimationTime).OnComplete(StartDialogue);

        CameraTouchManager.instance._camera.enabled = true;
    }

    private void StartDialogue()
    {
        ModelsSceneManager.Instance.PlaySequence(m_firstSequence);
        DestroyVideo();
    }

    public void EndVideo()
    {
        m_skipButton.SetActive(false);
        m_audioPlayer.Stop();

        CameraTouchManager.instance.IsEnabled = true;
        StartCoroutine(SetVideoAlpha());
        m_audioPlayer.Play();
    }

    void EndReached(VideoPlayer source)
    {
        EndVideo();
    }
}
