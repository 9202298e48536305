/*
 * Holds two particle systems and declares SetColor overloads that take a number or a Color.
 */
using UnityEngine;

public class ShockFlame : MonoBehaviour
{
	public ParticleSystem shockFlame;
	public ParticleSystem flame;

    public void SetColor(int gemno)
    {
    }

    void SetColor(Color color)
    {
    }
}
