/*
 * Pans and zooms an orthographic top-down camera from Lean touch gestures. Pinches change the
 * orthographic size within the min and max. Drags translate this object, scaled by the current
 * zoom, and swipes start a decaying glide coroutine. Every LateUpdate clamps the camera's x and z
 * so its visible half-extents stay inside a boundary rectangle, with height fixed at 30. Gestures
 * are ignored while IsEnabled is false or the pointer is over a UI element; handlers are attached
 * in Start and detached in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Lean;

public class CameraTouchManager : MonoBehaviour
{
    public bool FollowMan;
     
    [SerializeField]
    private Transform _man;
    [SerializeField]
    private float _maxSize;
    [SerializeField]
    private float _minSize;
    public Camera _camera;
    
    [SerializeField]
    private float _pinchSencitivity;

    [SerializeField]
    private float _dragSencitivityMaxZoom;
    [SerializeField]
    private float _dragSencitivityMinZoom;

    [SerializeField]
    private EventSystem _eventSystem;
    
    /// <summary>
    /// The rect's x range bounds world X and its y range bounds world Z, as the clamp in LateUpdate
    /// reads it.
    /// </summary>
    [SerializeField]
    private Rect m_cameraBoundaries;
    Vector2 m_cameraSize;
    Vector3 m_cameraPosition;

    public bool IsEnabled;

    public static CameraTouchManager instance;

    // Use this for initialization
    void Start()
    {
        LeanTouch.OnPinch += OnPinch;
        LeanTouch.OnDrag += OnDrag;
        LeanTouch.OnFingerSwipe += OnSwipe;
        instance = this;
    }

    private void LateUpdate()
    {
        // Half-extents of the view: orthographicSize is half the height, and times aspect it is
        // half the width. For example, size 10 and aspect 1.5 give (15, 10), so with xMin 0 and
        // xMax 100 the camera's x is clamped to 15..85.
        m_cameraSize = Vector2.up * _camera.orthographicSize + Vector2.right * _camera.orthographicSize * _camera.aspect;

        if (Input.GetMouseButtonUp(0))
        {
            _isDraging = false;
        }

        
        m_cameraPosition.Set(Mathf.Clamp(_camera.transform.position.x
            , m_cameraBoundaries.xMin + m_cameraSize.x
            , m_cameraBoundaries.xMax - m_cameraSize.x)
            , 30f
            , Mathf.Clamp(_camera.transform.position.z
            , m_cameraBoundaries.yMin + m_cameraSize.y
            , m_cameraBoundaries.yMax - m_cameraSize.y));

        _camera.transform.position = m_cameraPosition;

        if (FollowMan)
        {
            // Following moves this object, not the camera transform that was clamped above.
            transform.position = new Vector3(_man.position.x, 30, _man.position.z);
        }
    }

    private void OnDestroy()
    {
        LeanTouch.OnPinch -= OnPinch;
        LeanTouch.OnDrag -= OnDrag;
        LeanTouch.OnFingerSwipe -= OnSwipe;
    }

    void OnPinch(float pinch)
    {
        if (IsPointerOverUIObject() || IsEnabled == false) return;
        // A pinch scale below 1 grows the size (zooms out) and above 1 shrinks it. For example,
        // pinch 0.9 with sensitivity 10 adds 1.
        _camera.orthographicSize += (1 - pinch) * _pinchSencitivity;
        _camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize, _minSize, _maxSize);
    }

    void OnDrag(Vector2 drag)
    {
        if (IsPointerOverUIObject() || IsEnabled == false) return;

        _isDraging = true;

        // InverseLerp turns the size into 0..1, so drag speed runs from the min-zoom sensitivity
        // at _minSize to the max-zoom one at _maxSize. For example, sizes 5..15 at size 10 give
        // the midpoint.
        transform.Translate(drag * Mathf.Lerp(_dragSencitivityMinZoom,
            _dragSencitivityMaxZoom,
            Mathf.InverseLerp(_minSize, _maxSize, _camera.orthographicSize)));
    }

    void OnSwipe(LeanFinger finger)
    {
        if (IsPointerOverUIObject() || IsEnabled == false) return;

        //stop previous glide coroutine
        StopAllCoroutines();
        // Swipe x and y are negated and put into world X and Y, with no Z, because Glide moves in
        // world space.
        Vector3 direction = new Vector3(-finger.SwipeDelta.x,
            -finger.SwipeDelta.y,
            0);
        StartCoroutine(Glide(direction));
    }

    private bool _isDraging;

    private bool IsPointerOverUIObject()
    {
        // With no event system there is nothing to raycast against, so the pointer counts as not
        // over UI.
        if (EventSystem.current == null) return false;

        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);

        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // Any raycast hit at the mouse position counts as being over UI, whatever element it is.
        return results.Count > 0;
    }

    IEnumerator Glide(Vector3 direction)
    {
        // Runs for about one second of accumulated frame time. Speed starts at .006 and falls by
        // .006 per second, so it nears zero as the loop ends, giving an easing-out glide.
        float timer = 0;
        float startSensitivity = .006f;
        float step = .006f;
        float currSensitivity = startSensitivity;

        while (timer < 1)
        {
            timer += Time.deltaTime;
            transform.Translate(direction * Time.deltaTime * currSensitivity, Space.World);
            currSensitivity -= step * Time.deltaTime;
            yield return null;
        }
    } 
}
