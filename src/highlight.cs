/*
 * Shows an ellipse highlight at the mouse on a left click and fades it out on a right click, using
 * DOTween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class highlight : MonoBehaviour {
    public Image ellipse;

    void Start() {
        ellipse.color = new Color(1, 1, 1, 0);
    }

    // Update is called once per frame
    void Update() {
        //used for debugging
        mouseInput();
    }

    void showHighlight(Vector2 pos) {
        ellipse.transform.position = pos;
        ellipse.transform.localScale = new Vector3(5f, 5f, 1);
        ellipse.color = new Color(1, 1, 1, 0);
        // The sequence is tagged with this object's instance ID so hideHighlight can kill it by
        // that ID.
        Sequence s = DOTween.Sequence().SetId(gameObject.GetInstanceID());
        // Joined tweens run together: over one second the scale goes from 5 to 1 while alpha goes
        // from 0 to 0.7.
        s.Append(ellipse.transform.DOScale(new Vector3(1, 1, 1), 1));
        s.Join(ellipse.DOColor(new Color(1, 1, 1, 0.7f), 1));
    }
    void hideHighlight() {
        DOTween.Kill(gameObject.GetInstanceID());
        // The fade-out is untagged, so a later Kill by instance ID does not stop it.
        Sequence s = DOTween.Sequence();
        s.Join(ellipse.DOColor(new Color(1, 1, 1, 0), 0.5f));
    }

    //part for testing
    void mouseInput() {
        // The left button is checked first, so pressing both buttons in the same frame only shows
        // the highlight.
        if (Input.GetMouseButtonDown(0)) {
            showHighlight(Input.mousePosition);
        } else if (Input.GetMouseButtonDown(1)) {
            hideHighlight();
        }
    }
}
