/*
 * Turns the left mouse button into at most one synthetic touch per frame and tracks horizontal
 * drag deltas and timing. From these it raises begin, drag, end and swipe events. A release counts
 * as a swipe only if it comes soon enough, and far enough, after a reference point that restarts
 * every MaxSwipeTime during a slow drag. While a horizontal drag is under way the EventSystem is
 * switched off, so UI does not react, and a release turns it back on.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeGesture : MonoBehaviour
{
    public EventSystem EventSystem;

    /// <summary>
    /// fingerDiffPos and fingerDiffTime mark the start of the current timing window. fingerMovePos
    /// is the previous Moved position, used for per-frame deltas.
    /// </summary>
    private Vector2 fingerDiffPos = Vector2.zero;
    private Vector2 fingerMovePos = Vector2.zero;

    public float MinSwipeDist = 5f;
    public float MaxSwipeTime = 0.5f;
    private float fingerTotalMoved;
    private float fingerDiffTime;

    public ScalerFactorCalc ScalerCalcFact;
    /// <summary>
    /// Set during a slow drag when a timing window expires, and used on release to cancel a flick
    /// in the opposite direction.
    /// </summary>
    private SwipeDirection lastDirection;

    private bool isSwipe;

    private class ExTouch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    System.Collections.Generic.List<ExTouch> touches = new System.Collections.Generic.List<ExTouch>();

    public bool DisabledUpdates { get; set; }

    public event Action<SwipeDirection> UserSwipe;
    public event Action UserBeginDrag;
    public event Action<float> UserDrag;
    public event Action UserEndDrag;

    private void Awake()
    {
        DisabledUpdates = false;
    }

    void Update()
    {
        // While set, no input is read and no events are raised. Drag state is kept until updates
        // resume.
        if (DisabledUpdates)
        {
            return;
        }

        // Only one mouse branch can run per frame, so the press frame yields Began and never also
        // Moved.
        touches.Clear();

        //Converting mouse input to touch input
        if (Input.GetMouseButtonDown(0))
        {
            touches.Add(new ExTouch()
            {
                phase = TouchPhase.Began,
                position = Input.mousePosition,
            });
        }
        else if (Input.GetMouseButtonUp(0))
        {
            touches.Add(new ExTouch()
            {
                phase = TouchPhase.Ended,
                position = Input.mousePosition,
            });
        }
        else if (Input.GetMouseButton(0))
        {
            touches.Add(new ExTouch()
            {
                phase = TouchPhase.Moved,
                position = Input.mousePosition,
            });
        }

        foreach (var touch in touches)
        {
            HandleTouch(touch);
        }
    }

    private void HandleTouch(ExTouch touch)
    {
        switch (touch.phase)
        {
            case TouchPhase.Began:
                isSwipe = true;

                lastDirection = SwipeDirection.None;
                fingerTotalMoved = 0f;
                fingerDiffTime = Time.time;
                fingerDiffPos = touch.position;
                fingerMovePos = touch.position;

                RaiseUserBeginDrag();
                break;
            case TouchPhase.Canceled:
                EventSystem.enabled = true;
                isSwipe = false;
                break;
            case TouchPhase.Moved:
                // Only horizontal motion drives dragging. A purely vertical move raises no
                // UserDrag and leaves the EventSystem as it was.
                if ((touch.position.x - fingerMovePos.x) != 0)
                {
                    EventSystem.enabled = false;
                    if (UserDrag != null)
                    {
                        fingerTotalMoved += Mathf.Abs(touch.position.x - fingerMovePos.x);
                        // The pixel delta is divided by the scaler. For example, a 20 px move with
                        // Scaler 2 reports 10.
                        UserDrag((float)((touch.position.x - fingerMovePos.x) * (1d / ScalerCalcFact.Scaler)));
                    }
                    fingerMovePos = touch.position;
                }

                float elapsedTime = (Time.time - fingerDiffTime);
                // the Diff is reset to the oldest finger positon as long as the acceleration did not occur
                if (elapsedTime >= MaxSwipeTime)
                {
                    if (lastDirection == SwipeDirection.None)
                    {
                        Vector2 swiping = touch.position - fingerDiffPos;
                        Vector2 swipeType = Vector2.zero;
                        // Vertical-dominant motion or a tie leaves lastDirection at None, so a
                        // later window can still set it.
                        if (Mathf.Abs(swiping.x) > Mathf.Abs(swiping.y))
                        {
                            swipeType = Vector2.right * Mathf.Sign(swiping.x);
                        }
                        if (swipeType.x != 0.0f)
                        {
                            if (swipeType.x > 0.0f)
                            {
                                lastDirection = SwipeDirection.Right;
                            }
                            else
                            {
                                lastDirection = SwipeDirection.Left;
                            }
                        }
                    }
                    fingerDiffTime = Time.time;
                    fingerDiffPos = touch.position;
                }
                break;
            case TouchPhase.Ended:
                EventSystem.enabled = true;
                float diffTime = (Time.time - fingerDiffTime);
                float diffLength = (touch.position - fingerDiffPos).magnitude;

                // With the defaults, a 40 px move released 0.2 s after the window start counts as
                // a swipe and raises UserSwipe instead of UserEndDrag. A slower or shorter release
                // raises UserEndDrag.
                if (isSwipe && diffTime < MaxSwipeTime && diffLength > MinSwipeDist)
                {
                    Vector2 swiping = touch.position - fingerDiffPos;
                    Vector2 swipeType = Vector2.zero;

                    HandleSwipe(swiping, swipeType);

                }
                else
                {
                    if (UserEndDrag != null)
                    {
                        UserEndDrag();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Classifies the swipe by its dominant axis. Ties go vertical because the comparison is
    /// strict, so (30, 30) becomes Up. A horizontal flick against the recorded lastDirection is
    /// reported as None.
    /// </summary>
    private void HandleSwipe(Vector2 direction, Vector2 swipeType)
    {
        isSwipe = true;

        // register as horizontal or vertical swipe
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
        {
            swipeType = Vector2.right * Mathf.Sign(direction.x);
        }
        else
        {
            swipeType = Vector2.up * Mathf.Sign(direction.y);
        }


        // handle horizontal swipe
        if (swipeType.x != 0.0f)
        {
            if (swipeType.x > 0.0f)
            {
                if (lastDirection == SwipeDirection.Left)
                {
                    RaiseUserSwipe(SwipeDirection.None);
                }
                else
                {
                    RaiseUserSwipe(SwipeDirection.Right);
                }
            }
            else
            {
                if (lastDirection == SwipeDirection.Right)
                {
                    RaiseUserSwipe(SwipeDirection.None);
                }
                else
                {
                    RaiseUserSwipe(SwipeDirection.Left);
                }
            }

        }
        // handle vertical swipe
        if (swipeType.y != 0.0f)
        {
            if (swipeType.y > 0.0f)
            {
                RaiseUserSwipe(SwipeDirection.Up);
            }
            else
            {
                RaiseUserSwipe(SwipeDirection.Down);
            }
        }
    }

    private void RaiseUserBeginDrag()
    {
        if (UserBeginDrag != null)
        {
            UserBeginDrag();
        }
    }

    private void RaiseUserSwipe(SwipeDirection direction)
    {
        if (UserSwipe != null)
        {
            UserSwipe(direction);
        }
    }
}
