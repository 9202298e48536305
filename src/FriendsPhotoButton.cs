/*
 * Button handler that moves the tutorial to step 12, saves that the friends-arrow tutorial was
 * seen, and opens the friends profile given by the serialized RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsPhotoButton : MonoBehaviour {

    [SerializeField] private RectTransform m_profileToOpen;

    public void ButtonClick()
    {
        TutorialManager.instance.SetTutorial(12);
        SaveManager.instance.SaveInt(SaveData.FriendsArrowTutorial, 1);
        TaskWindow.instance.OpenFriendsProfile(m_profileToOpen);
    }
}
