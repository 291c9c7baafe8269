// Stand-in for the touch camera package's TouchInputController: turns Input's touches into clicks,
// drags and pinches, raised as events in screen pixels.
using System;
using UnityEngine;

public class TouchInputController : MonoBehaviour
{
    /// <summary>How far (pixels) a finger may move before a touch becomes a drag.</summary>
    private const float DragThreshold = 10f;

    public event Action<Vector3, bool> OnInputClick;
    public event Action<Vector3> OnDragStart;
    public event Action<Vector3, Vector3, Vector3> OnDragUpdate;
    public event Action<Vector3, Vector3> OnDragStop;
    public event Action<Vector3, float> OnPinchStart;
    public event Action<Vector3, float, float> OnPinchUpdate;
    public event Action OnPinchStop;

    private bool isFingerDown;     // one finger is being followed
    private bool isDragging;
    private bool isPinching;
    private bool waitForRelease;   // after a pinch, nothing more until every finger is up
    private Vector3 dragStart;
    private Vector3 lastPosition;
    private Vector3 momentum;
    private float pinchStartDistance;
    private Vector3 lastPinchCenter;
    private float lastPinchDistance;

    private void Update()
    {
        // The fingers held this frame, and where a lifted one was let go.
        int count = 0;
        Vector3 p0 = Vector3.zero, p1 = Vector3.zero;
        bool lifted = false;
        Vector3 liftPosition = Vector3.zero;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Vector3 pos = new Vector3(touch.position.x, touch.position.y, 0f);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                lifted = true;
                liftPosition = pos;
                continue;
            }
            if (count == 0) p0 = pos; else if (count == 1) p1 = pos;
            count++;
        }

        if (count >= 2)
        {
            if (isFingerDown)
            {
                if (isDragging && OnDragStop != null)
                    OnDragStop(lastPosition, Vector3.zero);
                isFingerDown = isDragging = false;
            }
            waitForRelease = true;
            Vector3 center = (p0 + p1) * 0.5f;
            float distance = Vector3.Distance(p0, p1);
            if (!isPinching)
            {
                isPinching = true;
                pinchStartDistance = distance;
                if (OnPinchStart != null)
                    OnPinchStart(center, distance);
            }
            else if (distance != lastPinchDistance || center != lastPinchCenter)
            {
                if (OnPinchUpdate != null)
                    OnPinchUpdate(center, distance, pinchStartDistance);
            }
            lastPinchCenter = center;
            lastPinchDistance = distance;
            return;
        }

        if (isPinching)
        {
            isPinching = false;
            if (OnPinchStop != null)
                OnPinchStop();
        }

        if (count == 1)
        {
            if (waitForRelease)
                return;
            if (!isFingerDown)
            {
                isFingerDown = true;
                isDragging = false;
                dragStart = lastPosition = p0;
                momentum = Vector3.zero;
                return;
            }
            MoveTo(p0);
            return;
        }

        // No finger is held.
        waitForRelease = false;
        if (!isFingerDown)
            return;
        if (lifted)
            MoveTo(liftPosition);
        isFingerDown = false;
        if (isDragging)
        {
            isDragging = false;
            if (OnDragStop != null)
                OnDragStop(lastPosition, momentum);
            return;
        }
        if (OnInputClick != null)
            OnInputClick(lastPosition, false);
    }

    // The followed finger is at pos: a drag starts once it left the threshold, and goes on while it moves.
    private void MoveTo(Vector3 pos)
    {
        if (!isDragging && Vector3.Distance(pos, dragStart) > DragThreshold)
        {
            isDragging = true;
            if (OnDragStart != null)
                OnDragStart(dragStart);
        }
        if (isDragging && pos != lastPosition)
        {
            momentum = pos - lastPosition;
            if (OnDragUpdate != null)
                OnDragUpdate(dragStart, pos, Vector3.zero);
        }
        lastPosition = pos;
    }
}
