/*
 * Base for touch receivers: every handler does nothing and returns false until a subclass
 * overrides it, and focus is read through IsFocused.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputBase : MonoBehaviour {

    protected bool focus = false;
    public bool IsFocused() { return focus; }

    public virtual bool OnTouchDown(Vector2 point) { return false; }
    public virtual bool OnTouchUp(Vector2 point) { return false; }
    public virtual bool OnTouchMove(Vector2 point) { return false; }
    public virtual bool OnTouchExit(Vector2 point) { return false; }
}
