/*
 * A toggle button that shows an on or off sprite and reports clicks to the task window, passing
 * itself so the window can update it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelected : MonoBehaviour
{
    public ButtonSelectedVariant m_buttonVariant;
    public Button m_button;
    [SerializeField] private Image m_buttonImage;
    [SerializeField] private Sprite m_buttonOn;
    [SerializeField] private Sprite m_buttonOff;
    public bool m_activated;

    private void Awake()
	{
		// The starting state comes from the sprite set in the scene: a button that begins with the
		// on sprite counts as activated.
		if(m_buttonImage.sprite == m_buttonOn)
		{
			m_activated = true;
		}
		
	}

	public void TaskWindowMainButtonClick()
	{
	    TaskWindow.instance.MainButtonsClick(this);
	}
    public void TaskWindowNewsFeedButtonClick()
    {
        TaskWindow.instance.NewsFeedButtonsClick(this);
    }

    /// <summary>
    /// Sets the sprite and the flag together so they stay in step.
    /// </summary>
    public void SetButton(bool value)
    {
		if(value)
		{
			m_buttonImage.sprite = m_buttonOn;
		}
		else
		{
			m_buttonImage.sprite = m_buttonOff;
		}
			m_activated = value;
    }


}
