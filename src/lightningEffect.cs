/*
 * On every left click, spawns a lightning bolt from the world origin to the clicked point with an
 * explosion at the target. Each click runs its own coroutine, so several bolts can exist at once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class lightningEffect : MonoBehaviour
{

    public GameObject p_lightning;
    public GameObject p_explosion;

    float lightningDuration = 0.8f;
    float explosionOffset = 1.25f;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The clicked screen point is turned into world space, and passing it as a Vector2
            // drops its z.
            StartCoroutine(generateLightning(new Vector2(0, 0), Camera.main.ScreenToWorldPoint(Input.mousePosition)));
        }
    }

    IEnumerator generateLightning(Vector2 start, Vector2 end)
    {
        GameObject light = Instantiate(p_lightning);
        light.GetComponent<DigitalRuby.LightningBolt.LightningBoltScript>().StartPosition = start;
        light.GetComponent<DigitalRuby.LightningBolt.LightningBoltScript>().EndPosition = end;

        // The explosion is parented to this object, while the bolt has no parent.
        GameObject expl = Instantiate(p_explosion, end, Quaternion.identity, transform);

        // The bolt is removed after 0.8s and the explosion 1.25s after that, 2.05s after the
        // click.
        yield return new WaitForSeconds(lightningDuration);
        Destroy(light);
        yield return new WaitForSeconds(explosionOffset);
        Destroy(expl);
    }
}
