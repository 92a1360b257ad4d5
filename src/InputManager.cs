/*
 * Routes the first touch each frame to InputBase components. Objects that hold focus get every
 * non-Began phase directly, while the rest are found by a 2D raycast under the finger, stopping at
 * the first handler that returns true. Update runs FocusedItems before CheckTouch, then records
 * the touch's world position and the per-frame delta. Other code reaches it through the static
 * Instance, registers focus with SetFocus and RemoveFocus, and can pause all dispatch with
 * LockListener.
 */
using System.Collections.Generic;
using UnityEngine;


public class InputManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one every caller reaches.
	/// </summary>
	public static InputManager Instance;

	public	LayerMask	touchInputMask;

	private List<InputBase>	focused;
	private	Vector2			touchPosition;
	private	Vector2			prevTouchPosition;
	private	Vector2			deltaPosition;
	private bool			lockTouchListener;

	public LayerMask ignoreLayer = 0;
	public LayerMask touchableLayer = 0;


	private void Awake() {
		
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// The focus list only exists from Start onward, so SetFocus, RemoveFocus and
		// HasFocusedObjects must not be called before then.
		focused = new List<InputBase>();
		lockTouchListener = false;
	
		touchPosition = new Vector2();
		prevTouchPosition = new Vector2();
		deltaPosition = new Vector2();
	}

	public void Release() {

		focused.Clear();
		lockTouchListener = false;
	}

	public void LockListener(bool _lock) {

		lockTouchListener = _lock;
	}

	public bool IsListenerLocked() {

		return lockTouchListener;
	}
	

	public Vector2 GetTouchPosition() {

		return touchPosition;
	}

	public Vector2 GetDeltaPosition() {

		return deltaPosition;
	}

	public bool HasFocusedObjects() {

		return (focused.Count > 0);
	}

	public void SetFocus(InputBase _focus) {

		// Duplicates are allowed, and RemoveFocus takes out only the first matching entry.
		focused.Add(_focus);
	}

	public void RemoveFocus(InputBase _focus) {
	
		focused.Remove(_focus);
	}

	public void ClearFocus() {

		focused.Clear();
	}


	private void CheckTouch(TouchPhase phase, Vector3 position) {

		Vector3 wp = Camera.main.ScreenToWorldPoint(position);
		// A zero direction makes each ray a point test at the touch, reaching up to 20 units and
		// limited to the touchInputMask layers.
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(wp, Vector2.zero, 20.0f, touchInputMask)) {
			if (hit.collider != null) {
				GameObject touchedObject = hit.transform.gameObject;
				InputBase input = touchedObject.GetComponent<InputBase>();
				if (input && Touch(input, phase, hit.point)) {
					break;
				}
			}
		}
	}

	private bool Touch(InputBase input, TouchPhase phase, Vector2 point, bool focus = false) {
		
		bool isTouched = false;
		// The input's focus flag must equal the focus argument, so raycast hits reach only
		// unfocused inputs and FocusedItems reaches only focused ones.
		if (input != null && input.IsFocused() == focus) {
			if (phase == TouchPhase.Began)
				isTouched = input.OnTouchDown(point);
			if (phase == TouchPhase.Ended)
				isTouched = input.OnTouchUp(point);
			if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
				isTouched = input.OnTouchMove(point);
			if (phase == TouchPhase.Canceled)
				isTouched = input.OnTouchExit(point);
		}
		return isTouched;
	}

	private void FocusedItems() {

		TouchPhase phase = TouchPhase.Began;
		Vector3 worldPos = new Vector3();
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			phase = touch.phase;
			worldPos = touch.position;
		}
		worldPos = Camera.main.ScreenToWorldPoint(worldPos);

		// With no touch the phase stays Began and nothing is sent, because a Began press is left
		// to the raycast in CheckTouch.
		if (phase != TouchPhase.Began) {
			// Walking backwards lets a handler remove itself from the list without the loop
			// skipping the next entry.
			for (int i = focused.Count - 1; i >= 0; i--) {
				InputBase input = focused[i];
				Touch(input, phase, worldPos, true);
			}
		}
	}
	
	void Update () {

		prevTouchPosition = touchPosition;

		if (lockTouchListener)
			return;

		FocusedItems();
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			CheckTouch(touch.phase, touch.position);

			touchPosition = Camera.main.ScreenToWorldPoint(touch.position);

			// A new press resets the previous position, so the delta is zero on the first frame
			// instead of jumping from the last touch; for a moving touch from (1,2) to (1.5,2) the
			// delta is (0.5,0).
			if (touch.phase == TouchPhase.Began) {
				prevTouchPosition = touchPosition;
			}
		}

		deltaPosition = touchPosition - prevTouchPosition;

	}

}
