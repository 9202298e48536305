/*
 * Drives one clickable decoration sprite: it picks a sprite variation, plays DOTween scale
 * animations when placed or swapped, hands presses on to the game and decoration managers, and
 * runs a shine effect. Glowing is coordinated through the static _currentGlowingItem, so starting
 * a glow on one item first clears the group another item lit. Awake must run before the other
 * methods, since they rely on the SpriteRenderer and parent DecorationTaskManager it caches.
 * PlaceItem ends by restoring the normal material, which removes any visible glow.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class ItemBehaviour : MonoBehaviour {
	public Sprite[] m_variations;
	private SpriteRenderer m_image;
	public bool AnimatePlacement = false;

	[SerializeField] private bool _playCunstructionAniamtion;
	[SerializeField] private Transform _cunstructionPosHelper;

	[SerializeField]
	private bool _glow = false;

	public bool _fallable = false;

	public bool test = false;

	void Update() {
		// testing purposes only
		if (test) {
			// Ticking test in the Inspector runs PlaceItem once; the flag is cleared first so it
			// fires on a single frame.
			test = false;
			PlaceItem();
		}
	}
	/// <summary>
	/// An index at or past the array end falls back to the first sprite and leaves the active state
	/// alone; only a valid index activates the GameObject. A negative index throws
	/// IndexOutOfRangeException. With AnimatePlacement set, the 0.67 s swap bounce follows.
	/// </summary>
	public void SwapVariation(int variation) {
		if(m_variations.Length <= variation) {
			m_image.sprite = m_variations[0];
		} else {
			gameObject.SetActive(true);
			m_image.sprite = m_variations[variation];
		}

		if(AnimatePlacement) {
			PlaySwapAnimation();
		}
	}

	/// <summary>
	/// Fallable items drop in from above, others play the scale bounce, both only when
	/// AnimatePlacement is set. The construction effect needs _cunstructionPosHelper assigned
	/// whenever _playCunstructionAniamtion is on.
	/// </summary>
	public void PlaceItem() {
		if(AnimatePlacement) {
			if(_fallable) {
				StartCoroutine(FallDown(gameObject));
			} else {
				PlayPlaceAnimation();
			}
		}
		if(_playCunstructionAniamtion) {
			ModelsSceneManager.Instance.PlayConstructionAnimation(_cunstructionPosHelper.position);
		}
		// Runs even without animation, switching back to the ItemNormal material and a white tint.
		StopGlow();
	}

	private DecorationTaskManager m_taskManager;

	private void Awake() {
		m_image = GetComponent<SpriteRenderer>();
		// The task manager is looked up on this object or its parents; PressingItem reads its
		// m_task name, so items need one above them.
		m_taskManager = transform.GetComponentInParent<DecorationTaskManager>();
    }

	private void OnMouseDown()
	{
		// Clicks are ignored while any window is open, so no sound or animation plays through a
		// dialog.
		if(GameManager.instance.m_windowsOpened > 0) {
			return;
		}
		SoundManager.instance.PlayButtonClickSound();
		PlayClickAnimation();
		PressingItem();
	}

	private void OnMouseUp()
	{
		NotPressingItem();
	}

	public void PressingItem()
	{
		// By operator precedence this reads (in edit mode) OR (no chosen variant saved for this
		// item's task); either case leaves the pressed flag untouched. The PlayerPrefs key is the
		// ChosenItemVariant name followed by the task name.
		if (GameManager.instance != null && GameManager.instance.m_inEditMode || !PlayerPrefs.HasKey(SaveData.ChosenItemVariant.ToString() + m_taskManager.m_task.name))
		{
			return;
		}

		if (DecorationManager.instance != null)
        {
			// Loads the TaskConfig asset at Resources/Tasks/<task name>; Resources.Load returns
			// null if no asset has that path.
			DecorationManager.instance.m_task = Resources.Load<TaskConfig>("Tasks/" + m_taskManager.m_task.name);
		}
		
		GameManager.instance.SetPressingItenm(true);
    }

	/// <summary>
	/// Called on mouse release, so the flag is cleared even when PressingItem returned early.
	/// </summary>
	public void NotPressingItem()
	{
		if (GameManager.instance != null)
        {
			GameManager.instance.SetPressingItenm(false);
		}
	}

	/// <summary>
	/// Glowing
	/// </summary>

	private static Color _glowColor = new Color(200f/255f, 200f/255f, 200f/255f);
	private static Color _normColor = new Color(255f/255f, 255f/255f, 255f/255f);
	[SerializeField]
	private List<ItemBehaviour> _neighbors;

	/// <summary>
	/// Shared by all items: the item whose neighbor group is lit, or null when none is.
	/// </summary>
	public static ItemBehaviour _currentGlowingItem;

	private bool _glowing;
	private float scaleStart = 0.7f;
    private float scaleEnd = 1.2f;

	/// <summary>
	/// Clears the previous group before claiming the slot, so only one group started through here
	/// is lit at a time.
	/// </summary>
	public void StartGlowWithNeighbors() {
		StopCurrGlowing();
		_currentGlowingItem = this;
		foreach(ItemBehaviour itemB in _neighbors) {
			itemB.Glow();
		}
		Glow();
	}

	/// <summary>
	/// Unlights the stored item and its neighbors, then empties the slot; with nothing stored it
	/// returns at once.
	/// </summary>
	public static void StopCurrGlowing() {
		if(_currentGlowingItem == null) {
			return;
		}
		foreach(ItemBehaviour itemB in _currentGlowingItem._neighbors) {
			itemB.StopGlow();
		}
		_currentGlowingItem.StopGlow();
		_currentGlowingItem = null;
	}

	public void Glow() {
		_glowing = true;
		m_image.material = Resources.Load<Material>("ItemGlow");
		StartCoroutine(GlowIE());
	}
	/// <summary>
	/// Sweeps the shader's _ShineLocation from 0 to 1 at 0.3 per second, about 3.3 s per pass, then
	/// pauses 1 s and starts over. It loops while the serialized _glow field is true; with _glow
	/// false the coroutine ends on its first check and the material is set but not animated.
	/// </summary>
	private IEnumerator GlowIE() {
		float speed = 0.3f;
		float delay = 1f;
		float value = 0f;
		while(_glow) {
		m_image.material.SetFloat("_ShineLocation", value);
		
		value += Time.deltaTime * speed;
		if(value > 1) {
			value = 0;
			yield return new WaitForSeconds(delay);
		}
		yield return null;
		}
	}
	public void StopGlow() {
		_glowing = false;
		m_image.color = _normColor;
		m_image.material = Resources.Load<Material>("ItemNormal");
	}
	
	public void AlphaZero() {
		// Multiplying by 0 gives (0,0,0,0), so the sprite becomes fully transparent; FallDown
		// restores opaque white.
		m_image.color = Color.white * 0;
	}

	/// Animations

	private void bounce(GameObject g) {
		// Scales to scaleEnd (1.2) over 0.3 s, then back to exactly 1 whatever the starting scale
		// was.
		var s = DOTween.Sequence();

        s.Append(g.transform.DOScale(new Vector3(scaleEnd, scaleEnd, 1), 0.3f));
        s.Append(g.transform.DOScale(new Vector3(1, 1, 1), 0.3f));
    }

	private IEnumerator FallDown(GameObject g) {
		m_image.color = Color.white * 1;
		var currScale = transform.localScale.x;
		var initPos =  g.transform.localPosition;
		// Lifts the object 10 local units above where it rests; the tween then brings it back to
		// initPos in 0.3 s.
		g.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 10, transform.localPosition.z);
		g.transform.DOLocalMove(initPos,0.3f).SetEase(Ease.Linear);

		yield return new WaitForSeconds(0.3f);

		var seq = DOTween.Sequence();
		// After landing, x stretches to an absolute 1.2 while y and z hold the starting x scale,
		// then all return to that scale, 0.2 s per step.
		seq.Append(g.transform.DOScale(new Vector3( 1.2f, currScale, currScale), 0.2f));
		seq.Append(g.transform.DOScale(Vector3.one * currScale, 0.2f));
		seq.Play();
	}
	private void PlayClickAnimation() {
		Sequence clickAnim = DOTween.Sequence();
		// Only the x component is sampled, so a non-uniform scale comes back uniform: (0.8, 0.9,
		// 1) ends as (0.8, 0.8, 0.8).
		var initScale = transform.localScale.x;
		// Squash step: the z target is 0 for 0.12 s until the next step restores it.
		clickAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, new Vector3(1.05f, 0.9f, 0), 0.12f));
		clickAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * initScale, 0.15f));
		clickAnim.Play();
	}

	private void PlaySwapAnimation() {
		Sequence swapAnim = DOTween.Sequence();
		var initScale = transform.localScale.x;
		// Targets 1.15 and 0.85 are absolute, not multiples of initScale; the five steps total
		// 0.67 s.
		swapAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * 1.15f, 0.15f));
		swapAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * 0.85f, 0.15f));
		swapAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * initScale, 0.13f));
		swapAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * 0.92f, 0.12f));
		swapAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * initScale, 0.12f));
		swapAnim.Play();
	}

	private void PlayPlaceAnimation() {
		Sequence placeAnim = DOTween.Sequence();
		var initScale = transform.localScale.x;
		// Same five-step curve as the swap animation: 1.15, 0.85, start, 0.92, start.
		placeAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * 1.15f, 0.15f));
		placeAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * 0.85f, 0.15f));
		placeAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * initScale, 0.13f));
		placeAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * 0.92f, 0.12f));
		placeAnim.Append(DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * initScale, 0.12f));
		placeAnim.Play();
	}
}
