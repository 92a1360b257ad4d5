/*
 * Forwards an animation event named StartEvent to the listeners wired to the public UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationEventHandler : MonoBehaviour
{
    public UnityEvent _event;
    void StartEvent()
    {
        _event.Invoke();
    }
}
