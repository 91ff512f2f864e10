/*
 * Animates a UI window in and out while tracking open windows in one shared static list. Show
 * freezes game time as the window scales and fades up from a source position, then adds a task
 * button and moves the hero into it. Hide reverses this: it drops the window from the list and the
 * task bar, sends the hero to HeroReturnPlace and deactivates the window. The close button stays
 * disabled until every Vitals object found at Awake is destroyed; then configured objects get
 * OnToggle true or false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowEntity : UnityEngine.MonoBehaviour {
	public const float ShowSpeed = 5;
	public const float HideSpeed = 5;

	static List<WindowEntity> _windows = new List<WindowEntity>();
	public static WindowEntity[] Windows { get { return _windows.ToArray(); } }
	/// <summary>
	/// ShowAsync appends to the list, so the most recently shown open window counts as topmost;
	/// null when none are open.
	/// </summary>
	public static WindowEntity TopmostWindow { get { return _windows.Count > 0 ? _windows.Last() : null; } }

	// for restoring hero at end 
	[System.NonSerialized] public GameObject HeroReturnPlace;
	[System.NonSerialized] public Vector3 HeroReturnPoint;
	public GameObject[] ToToggleOnAfterClear;
	public GameObject[] ToToggleOffAfterClear;
	public Vector3 HeroSpawnPoint { get { 
			return transform.FindChild("contents/hero_spawn").position;
		} }
	public Text Title { get { return _frame.FindChild("title").GetComponent<Text>(); } }
	public Image Icon { get { return _frame.FindChild("icon").GetComponent<Image>(); } }

	/// <summary>
	/// Child whose name ends in "_window_frame"; if several match, the last in hierarchy order
	/// wins, and title, icon and close button are looked up under it.
	/// </summary>
	Transform _frame;
	List<GameObject> _toKill;

	void Awake() {
		foreach (Transform t in transform)
			if (t.name.EndsWith("_window_frame"))
				_frame = t;

		// Only Vitals objects present at Awake gate the close button; ones added later are not
		// tracked.
		_toKill = new List<GameObject>();
		foreach (var v in GetComponentsInChildren<Vitals>())
			_toKill.Add(v.gameObject);

	}

	void Start() {
		if (_toKill.Count > 0)
			_frame.FindChild("close_button").GetComponent<ButtonEntity>().IsDisabled = true;
	}

	public void Show(Vector3 sourcePosition) {
		StartCoroutine(ShowAsync(sourcePosition));
	}

	IEnumerator ShowAsync(Vector3 sourcePosition) {
		_windows.Add(this);
		// The laid-out position becomes the end point, so the window flies from sourcePosition to
		// where it was placed.
		Vector3 desiredPosition = transform.position;
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;

		yield return null;

		Time.timeScale = 0;

		float progress = 0;

		while (progress < 1) {
			transform.position = Vector3.Lerp(sourcePosition, desiredPosition, progress);
			transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, progress);
			canvasGroup.alpha = progress;
			// Uses unscaled time because timeScale is zero here; at speed 5 the animation lasts
			// about 0.2 seconds.
			progress += Time.unscaledDeltaTime * ShowSpeed;
			yield return null;
		}

		Time.timeScale = 1;
		transform.position = desiredPosition;
		transform.localScale = Vector3.one;
		canvasGroup.alpha = 1;

		TaskBar.Instance.AddTaskButton(this);

		// Moves every child collider onto the window's own layer.
		foreach (var col in GetComponentsInChildren<Collider2D>())
			col.gameObject.layer = this.gameObject.layer;

		Hero.Instance.MoveTo(this.gameObject);

	}

	public void Hide() {
		StartCoroutine(HideAsync());
	}

	IEnumerator HideAsync() {
		Time.timeScale = 0;

		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

		float progress = 0;

		while (progress < 1) {
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, progress);
			canvasGroup.alpha = 1 - progress;
			progress += Time.unscaledDeltaTime * HideSpeed;
			yield return null;
		}

		Time.timeScale = 1;

		transform.localScale = Vector3.zero;
		canvasGroup.alpha = 0;

		_windows.Remove(this);
		TaskBar.Instance.RemoveTaskButton(this);
		Hero.Instance.MoveTo(HeroReturnPlace);

		gameObject.SetActive(false);

	}

	void Update() {

		int oldCount = _toKill.Count;
		if (oldCount > 0) {
			// Find tests with the overloaded ==, so a destroyed entry matches null; only the first
			// match goes, so clearing several enemies takes one frame each.
			_toKill.Remove(_toKill.Find(o => o == null));

			// Fires once, on the frame the last entry goes, since the check is skipped while the
			// list is empty.
			if (_toKill.Count == 0) {
				_frame.FindChild("close_button").GetComponent<ButtonEntity>().IsDisabled = false;
				
				foreach(var o in ToToggleOnAfterClear)
					if(o != null)
						o.SendMessage("OnToggle", true, SendMessageOptions.DontRequireReceiver);
				foreach(var o in ToToggleOffAfterClear)
					if(o != null)
						o.SendMessage("OnToggle", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

}
