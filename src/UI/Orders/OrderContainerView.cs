using UnityEngine;

namespace UI.Orders
{
    /// <summary>
    /// The level's order slots, each showing how many of its order are still to collect.
    /// </summary>
    public class OrderContainerView : MonoBehaviour
    {
        public OrderView[] views = new OrderView[0];
    }
}
