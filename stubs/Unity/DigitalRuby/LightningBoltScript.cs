// Stand-in for DigitalRuby.LightningBolt.LightningBoltScript (Lightning Bolt asset): the bolt's end points; no drawing.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public Vector3 StartPosition;
        public Vector3 EndPosition;
    }
}
