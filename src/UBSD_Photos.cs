/*
 * Overrides the unlock display to swap between two objects, m_onVariant when unlocked and
 * m_offVariant otherwise, instead of toggling the first child.
 */
using UnityEngine;

public class UBSD_Photos : UnlockBySaveData
{
    [SerializeField]
    private GameObject m_onVariant;
    [SerializeField]
    private GameObject m_offVariant;
    public override void SetAvailability(bool value)
    {
        if (value)
        {
            m_onVariant.SetActive(true);
            m_offVariant.SetActive(false);
        }
        else
        {
            m_onVariant.SetActive(false);
            m_offVariant.SetActive(true);
        }
    }


}
