/*
 * On each enable, shows the first child only when the saved integer selected by m_saveData is at
 * least m_amountToUnlock; subclasses override SetAvailability to show the state differently.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockBySaveData : MonoBehaviour
{
    public SaveData m_saveData;
    public int m_amountToUnlock;

    private void OnEnable()
    {
        if (SaveManager.instance == null)
        {
            return;
        }
        if (SaveManager.instance.m_intsData[m_saveData] >= m_amountToUnlock)
        {
            SetAvailability(true);
        }
        else
        {
            SetAvailability(false);
        }
    }

    public virtual void SetAvailability(bool value)
    {
        transform.GetChild(0).gameObject.SetActive(value);
    }
}
