using UnityEngine;
using UnityEngine.UI;

namespace UI.Orders
{
    /// <summary>
    /// One order slot: the count still to collect.
    /// </summary>
    public class OrderView : MonoBehaviour
    {
        public Text Count;
    }
}
