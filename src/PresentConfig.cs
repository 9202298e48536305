/*
 * Serializable present data: tasks needed to unlock it, its coin reward and the task that follows.
 */
using UnityEngine;
[System.Serializable]
public class PresentConfig
{
    public int m_tasksToUnlock;
    public int m_coinsReward;
    public TaskConfig m_nextTask;
}
