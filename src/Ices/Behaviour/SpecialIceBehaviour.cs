/*
 * Empty subclass that inherits all behaviour of the gem base unchanged.
 */
using UnityEngine;

namespace Ices.Behaviour
{
    public class SpecialIceBehaviour : BaseGemBehaviour
    {

    }
}
