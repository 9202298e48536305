/*
 * Starts a new day: it clears the available tasks and daily progress and advances the present
 * counter. It then fades a full-screen image to black and back while the area text animation
 * plays. Awake makes the image transparent so the fade begins from clear.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewDay : MonoBehaviour
{
    public Image m_background;
    public newAreaScreen m_textAnim;
    public static NewDay instance;

    void Awake()
    {
        instance = this;
        m_background.color = Color.black * 0;
    }

    public void Play()
    {
        StartCoroutine(PlayCoroutine());
    }
    private IEnumerator PlayCoroutine()
    {   
        SaveManager.instance.SaveString(SaveData.AvailableTasks, string.Empty);
        SaveManager.instance.SaveIntAdd(SaveData.NextPresent, 1);
        SaveManager.instance.SaveInt(SaveData.PresentBarAmount, 0);
        SaveManager.instance.SaveInt(SaveData.TaskCompleted, -1);
        SaveManager.instance.SaveInt(SaveData.AmountCompletedTasks, 0);

        m_background.DOColor(Color.black, 1f);
        // The fade-in takes 1 s, so the screen stays fully black for about 2 s before the text
        // plays and the fade-out begins.
        yield return new WaitForSeconds(3f);
        m_textAnim.Play();
        m_background.DOColor(Color.black * 0, 1f);
    }
}
