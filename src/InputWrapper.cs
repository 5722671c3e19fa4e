/*
 * Turns pointer input into gestures. GetTouch returns the first hardware touch when there is one.
 * Otherwise it builds a Touch from mouse button 0, refreshed at most once per frame. A tick
 * registered with the dispatcher at runtime load polls GetTouch and feeds ProcessGesture, which
 * tracks press and movement state. On release it raises the Gesture event with a Touch or Move
 * type, the press duration and the offset. CancelGesture clears that state so the current press
 * raises nothing.
 */
using System;
using UnityEngine;

public static class InputWrapper
{
    /// <summary>
    /// Marks the mouse-built touch; a default Touch has fingerId 0, so after a reset GetTouch
    /// returns null.
    /// </summary>
    public const int MouseTouchId = -1;
    
    private static Touch _mouseTouch;
    private static bool _touchBegan;
    private static DateTime _touchBeganTime;
    private static bool _movedFlag;
    private static Vector2 _startTouch;

    static int _frame;

    public static event Action<Gesture> Gesture;

    public static Touch? GetTouch()
    {
        Touch? result = null;
        if (Input.touchSupported && Input.touchCount > 0)
        {
            result = Input.GetTouch(0);
            return result;
        }

        if (Input.mousePresent)
        {
            // Later calls in the same frame skip the update and return the cached touch, so a
            // second call cannot recompute delta as zero.
            if (_frame != Time.frameCount)
            {
                _frame = Time.frameCount;

                if (Input.GetMouseButtonDown(0))
                {
                    _mouseTouch.fingerId = MouseTouchId;
                    _mouseTouch.phase = TouchPhase.Began;
                    _mouseTouch.deltaPosition = new Vector2(0, 0);
                    _mouseTouch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    _mouseTouch.fingerId = MouseTouchId;
                    _mouseTouch.phase = TouchPhase.Ended;
                    var newPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    // Delta on release is measured from the last recorded position, e.g. last
                    // (100,200) and release at (130,200) gives (30,0).
                    _mouseTouch.deltaPosition = newPos - _mouseTouch.position;
                    _mouseTouch.position = newPos;
                }
                else if (Input.GetMouseButton(0))
                {
                    _mouseTouch.fingerId = MouseTouchId;
                    _mouseTouch.phase = TouchPhase.Moved;
                    var newPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    _mouseTouch.deltaPosition = newPos - _mouseTouch.position;
                    _mouseTouch.position = newPos;
                    // A held button that did not move reports Stationary, like a finger resting on
                    // a touch screen.
                    if (_mouseTouch.deltaPosition == Vector2.zero)
                        _mouseTouch.phase = TouchPhase.Stationary;                    
                }
                else
                {
                    // On a frame with no button activity the touch is reset, the fingerId check
                    // fails and no touch is returned.
                    _mouseTouch = new Touch();
                }
            }

            if (_mouseTouch.fingerId == MouseTouchId)
            {
                result = _mouseTouch;
            }
        }

        return result;
    }

    /// <summary>
    /// With _touchBegan false, later Moved phases are ignored and Ended raises no gesture until the
    /// next Began.
    /// </summary>
    public static void CancelGesture()
    {
        _touchBegan = false;
        _movedFlag = false;
    }

    /// <summary>
    /// Runs automatically at startup, so gesture polling needs no scene object.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnRuntimeLoad()
    {
        var dispatcher = MonoSingleton<Dispatcher>.Instance;
        dispatcher.StartTick(Tick);
    }

    private static void Tick()
    {
        var touch = GetTouch();
        if (touch == null)
            return;
        ProcessGesture(touch.Value);
    }

    private static void ProcessGesture(Touch touch)
    {
        switch (touch.phase)
        {
            case TouchPhase.Began:
                _touchBegan = true;
                // Start of the interval reported as InputTime on release.
                _touchBeganTime = DateTime.Now;
                _movedFlag = false;
                _startTouch = touch.position;
                break;
            case TouchPhase.Moved:
                // Movement seen without a preceding Began, e.g. after CancelGesture, does not mark
                // the gesture as moved.
                if (_touchBegan)
                    _movedFlag = true;
                break; 
            case TouchPhase.Stationary:
                break;
            case TouchPhase.Ended:
                if (_touchBegan)
                {
                    // Any single Moved phase makes it a Move. The delta spans the whole press,
                    // e.g. start (50,50) and end (50,150) give (0,100).
                    var gesture = new Gesture(_movedFlag ? GestureType.Move : GestureType.Touch, DateTime.Now - _touchBeganTime, touch.position - _startTouch);
                    
                    _touchBegan = false;
                    // _movedFlag is left as is here and is reset by the next Began.
                    _touchBeganTime = DateTime.MinValue;
                    
                    OnGesture(gesture);
                }
                break; 
        }
    }

    private static void OnGesture(Gesture gesture)
    {
        // With no subscribers the gesture is dropped.
        Gesture?.Invoke(gesture);
    }
}
