/*
 * Empty MonoBehaviour that adds no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class _BuildingLevel : MonoBehaviour {
    
}
