using System;
using UnityEngine;

/// <summary>
/// A block of the match board; GemType above 5 is a special.
/// </summary>
public class BlockBehaviour : MonoBehaviour
{
    [Serializable]
    public class BlockInfo
    {
        public int GemType;
    }

    public BlockInfo info = new BlockInfo();
}
