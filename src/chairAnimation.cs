/*
 * Plays a one-time furniture reveal on the first left mouse click: a coroutine shows each frame of
 * the sprite arrays on three chairs and a table, fading them in and bouncing them, then hiding
 * them again. After the last frame it starts a second coroutine that drops each piece from five
 * units above its starting position, one after another, and squashes it on landing. The starting
 * positions are saved in Start, before any animation moves the objects, so the drop can return
 * each piece to where it began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class chairAnimation : MonoBehaviour
{

    public GameObject chair1;
    public GameObject chair2;
    public GameObject chair3;
    public GameObject table;

    private Vector3 c1Pos;
    private Vector3 c2Pos;
    private Vector3 c3Pos;
    private Vector3 tPos;

    public Sprite[] chairs_back;
    public Sprite[] chairs_front;
    public Sprite[] table_sprites;

    /// <summary>
    /// Set on the first click and never cleared, so the reveal runs only once.
    /// </summary>
    bool clicked = false;

    /// <summary>
    /// Chairs begin at 0.7 scale, so their first bounce grows 0.7 → 1.2 → 1. Later bounces go 1 →
    /// 1.2 → 1.
    /// </summary>
    float scaleStart = 0.7f;
    float scaleEnd = 1.2f;


    // Start is called before the first frame update
    void Start()
    {
        // All four pieces begin invisible and only appear as the reveal fades them in.
        alphaZero();

        chair1.transform.localScale = new Vector3(scaleStart, scaleStart, 1);
        chair2.transform.localScale = new Vector3(scaleStart, scaleStart, 1);
        chair3.transform.localScale = new Vector3(scaleStart, scaleStart, 1);

        c1Pos = chair1.transform.position;
        c2Pos = chair2.transform.position;
        c3Pos = chair3.transform.position;
        tPos = table.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // GetMouseButtonDown is true only on the frame the button goes down, so holding the button
        // does not repeat this.
        if(Input.GetMouseButtonDown(0) && clicked == false)
        {
            StartCoroutine(startAnimation());
            clicked = true;
        }
    }

    /// <summary>
    /// Color.white * 0 sets every channel to zero, alpha included, so each renderer is fully
    /// transparent.
    /// </summary>
    void alphaZero()
    {
        chair1.GetComponent<SpriteRenderer>().color = Color.white * 0;
        chair2.GetComponent<SpriteRenderer>().color = Color.white * 0;
        chair3.GetComponent<SpriteRenderer>().color = Color.white * 0;
        table.GetComponent<SpriteRenderer>().color = Color.white * 0;
    }

    /// <summary>
    /// Grows g to scaleEnd on x and y over 0.3s, then settles it at 1 over another 0.3s, for 0.6s
    /// in total.
    /// </summary>
    void bounce(GameObject g)
    {
        Sequence seq = DOTween.Sequence();

        seq.Append(g.transform.DOScale(new Vector3(scaleEnd, scaleEnd, 1), 0.3f));
        seq.Append(g.transform.DOScale(new Vector3(1, 1, 1), 0.3f));
    }

    /// <summary>
    /// Like bounce but widens only x, giving a squash when a piece lands.
    /// </summary>
    void stretch(GameObject g)
    {
        Sequence seq = DOTween.Sequence();

        seq.Append(g.transform.DOScale(new Vector3(scaleEnd, 1, 1), 0.3f));
        seq.Append(g.transform.DOScale(new Vector3(1, 1, 1), 0.3f));
    }

    IEnumerator startAnimation()
    {
        Sequence seq = DOTween.Sequence();

        // chairs_front sets the frame count, so chairs_back and table_sprites need at least as
        // many entries. Chairs 1 and 3 share the front sprite, and chair 2 uses the back one.
        for (int i = 0; i < chairs_front.Length; i++)
        {
            chair1.GetComponent<SpriteRenderer>().sprite = chairs_front[i];
            chair2.GetComponent<SpriteRenderer>().sprite = chairs_back[i];
            chair3.GetComponent<SpriteRenderer>().sprite = chairs_front[i];
            table.GetComponent<SpriteRenderer>().sprite = table_sprites[i];

            seq.Append(chair1.GetComponent<SpriteRenderer>().DOColor(Color.white, 0.7f));
            seq.Join(chair2.GetComponent<SpriteRenderer>().DOColor(Color.white, 0.7f));
            seq.Join(chair3.GetComponent<SpriteRenderer>().DOColor(Color.white, 0.7f));
            seq.Join(table.GetComponent<SpriteRenderer>().DOColor(Color.white, 0.7f));

            bounce(chair1);
            bounce(chair2);
            bounce(chair3);
            bounce(table);

            // Each frame stays up for two seconds before being hidden, so three frames take six
            // seconds before the drop begins.
            yield return new WaitForSeconds(2f);

            alphaZero();
        }
        StartCoroutine(fallDown());
    }

    IEnumerator fallDown()
    {
        Sequence fall = DOTween.Sequence();

        // The reveal loop ends with alphaZero, so each piece is made opaque again just before it
        // drops.
        chair1.GetComponent<SpriteRenderer>().color = Color.white;
        chair1.transform.position = new Vector3(c1Pos.x, c1Pos.y + 5, c1Pos.z);
        fall.Append(chair1.transform.DOMove(c1Pos, 0.6f));
        // The wait matches the 0.6s move, so the squash starts when the piece lands. The next
        // piece starts falling after that.
        yield return new WaitForSeconds(0.6f);
        stretch(chair1);

        chair2.GetComponent<SpriteRenderer>().color = Color.white;
        chair2.transform.position = new Vector3(c2Pos.x, c2Pos.y + 5, c2Pos.z);
        fall.Join(chair2.transform.DOMove(c2Pos, 0.6f));
        yield return new WaitForSeconds(0.6f);
        stretch(chair2);

        chair3.GetComponent<SpriteRenderer>().color = Color.white;
        chair3.transform.position = new Vector3(c3Pos.x, c3Pos.y + 5, c3Pos.z);
        fall.Join(chair3.transform.DOMove(c3Pos, 0.6f));
        yield return new WaitForSeconds(0.6f);
        stretch(chair3);

        table.GetComponent<SpriteRenderer>().color = Color.white; 
        table.transform.position = new Vector3(tPos.x, tPos.y + 5, tPos.z);
        fall.Join(table.transform.DOMove(tPos, 0.6f));
        yield return new WaitForSeconds(0.6f);
        stretch(table);
    }
}
