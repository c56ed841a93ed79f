/*
 * Horizontal pager for the main screens. Each ScenesArray entry is a child whose local x marks its
 * slot, and the manager moves itself to the negative of that x to bring the chosen screen to its
 * origin. SetState is the single entry point for the shortcut menu, swipes, drag release and the
 * "mainscreen.focusscreen" command. Drags move the content directly, and release snaps to the
 * current or a neighbouring screen. Background and middleground follow every movement at reduced
 * rates.
 */
using UnityEngine;
using Sfs2X.Core;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour, ICommandReceiver
{
	public List<Transform> ScenesArray;
	public Image Background;
	public Image Middleground;
	public ShortcutMenu ShortcutMenu;
	public SwipeGesture SwipeGesture;
	public float BackgroundCoefficient = 0.1f;
	public float MiddlegroundCoefficient = 0.3f;

	private Tween snapAnim = null;
	private Vector3 lastPosition = Vector3.zero;
	private MainSceneState state = MainSceneState.NotLoaded;
	public event System.Action<MainSceneState> StateChanged;

	#region Public api

	public MainSceneState State {
		get {
			return state;
		}
	}

    public void SetState (MainSceneState newState, bool animate = false) {
        // Values outside Intro..Shop2 are pulled to the nearer end; the enum value doubles as the
        // ScenesArray index.
        newState = (MainSceneState)Mathf.Clamp((int)newState, (int)MainSceneState.Intro, (int)MainSceneState.Shop2);

        // E.g. a screen child at local x 2000 needs the manager at x -2000.
        var xPos = -ScenesArray[(int)newState].transform.localPosition.x;

        // avoid setting the same state twice if not needed!
        if (state == newState)
        {
            // A repeated state still runs when the content is 0.1 or more off its resting x, as
            // after a drag that ended on the same screen.
            if (Mathf.Abs(transform.localPosition.x - xPos) < 0.1f)
            {
                return;
            }
        }

        Singleton<Logger>.Instance.Log (LogTag.SceneManager, string.Format ("SetState prevState:{0} newState:{1} animate:{2}", state, newState, animate));

        // Analytics hears only real changes, but the shortcut menu and listeners below are updated
        // on every run, including a re-snap.
        if (state != newState) {
            state = newState;
            Singleton<AnalyticsService>.Instance.MainSceneChanged(state);
        }
  
        if (animate) {
			AnimateToState (State);
		} else {
			MoveToState();
		}

		ShortcutMenu.SetState (State);
		RaiseScreenDisplayed ();
	}

	void Start()
	{
		state = MainSceneState.NotLoaded;
		ShortcutMenu.OnUserStateChange += OnUserStateChanged;

		SwipeGesture.UserSwipe += OnUserSwipe;
		SwipeGesture.UserBeginDrag += OnUserBeginDrag;
		SwipeGesture.UserDrag += OnUserDrag;
		SwipeGesture.UserEndDrag += OnUserEndDrag;
		lastPosition = transform.position;

        Singleton<Server>.Instance.Subscribe (this);

        StartCoroutine(WaitForOtherInits());
	}

    private IEnumerator WaitForOtherInits()
    {
        yield return null;
        // Waits one frame so other components, e.g. a focusscreen command, can choose a state
        // first; only if none did does it fall back to Intro.
        if (State == MainSceneState.NotLoaded)
        {
            SetState(MainSceneState.Intro,false);
        }
    }

	void OnDestroy ()
	{
        if (snapAnim != null) {
			snapAnim.Kill (false);
			snapAnim = null;
		}

		ShortcutMenu.OnUserStateChange -= OnUserStateChanged;
		SwipeGesture.UserSwipe -= OnUserSwipe;
		SwipeGesture.UserBeginDrag -= OnUserBeginDrag;
		SwipeGesture.UserDrag -= OnUserDrag;
		SwipeGesture.UserEndDrag -= OnUserEndDrag;

        Singleton<Server>.Instance.Unsubscribe (this);
	}

	#endregion

	#region Handling state changes and animation

	private void OnUserStateChanged (MainSceneState state) {
		// we need to disable swiping because it will cause some inconsistency for example
		// during this animation if you swipe to the other direction you will end up
		// somewhere between the state and the new state.
		SwipeGesture.enabled = false;
		SetState (state, true);
		// Swiping comes back when the snap ends, or at once when nothing is animating.
		if (snapAnim != null && snapAnim.IsActive ()) {
			snapAnim.OnComplete (() => SwipeGesture.enabled = true);
		} else {
			SwipeGesture.enabled = true;
		}
	}

	private void AnimateToState (MainSceneState state) {
		// The target x comes from the field, which SetState has already updated; the argument only
		// feeds the log.
		var xPos = -ScenesArray[(int)this.state].transform.localPosition.x;
		snapAnim = transform.DOLocalMoveX (xPos, 0.5f);
		Singleton<Logger>.Instance.Log (LogTag.SceneManager, string.Format("Animating to state: {0}", state.ToString()));
	}

	private void MoveToState() {
		var xPos = - ScenesArray[(int)state].transform.localPosition.x;
		transform.localPosition = new Vector3(xPos, transform.localPosition.y, transform.localPosition.z);
		Singleton<Logger>.Instance.Log (LogTag.SceneManager, string.Format("Moving to state: {0}", state.ToString()));

	}

	#endregion

	#region Handling swipe

	private void OnUserSwipe (SwipeDirection direction) {

	    var characterSelectionScreen = GameObject.Find ("Char_Selection");

		if (characterSelectionScreen != null) 
		{
			characterSelectionScreen.SetActive (false);
		}

		switch (direction) {
		case SwipeDirection.None:
			SetState (State, true);
			break;
		case SwipeDirection.Right:
			// Right goes to the previous index and Left to the next, kept within the list; Up and
			// Down act like a drag release.
			SetState((MainSceneState)(Math.Max((int)State - 1, 0)), true);
			break;
		case SwipeDirection.Down:
			OnUserEndDrag();
			break;
		case SwipeDirection.Left:
			SetState((MainSceneState)(Math.Min((int)State + 1, ScenesArray.Count - 1)), true);
			break;
		case SwipeDirection.Up:
			OnUserEndDrag();
			break;
		}
	}
	#endregion

	#region Handling parallax movement

	private void Update() {
		if (transform.hasChanged) {
			// With default coefficients, content moving 100 left moves the middleground 30 and the
			// background 10; clearing hasChanged counts only later movement.
			var diff = transform.position - lastPosition;

			Middleground.transform.position += diff * MiddlegroundCoefficient;
			Background.transform.position += diff * BackgroundCoefficient;

			lastPosition = transform.position;
			transform.hasChanged = false;
		}
	}

	#endregion
    
	#region User drag
	void OnUserBeginDrag() {
		// A drag stops a running snap so the finger takes over; the tween is killed and dropped.
		if (snapAnim != null) {
			snapAnim.Kill();
			snapAnim = null;
		}
	}

	public void OnUserDrag (float xPos) {
		var topState = MainSceneState.Shop2;
		// The x is clamped between the resting positions of Shop2 and of the first entry.
		transform.localPosition = new Vector3 (Mathf.Clamp (transform.localPosition.x + xPos, -ScenesArray [(int)topState].localPosition.x, -ScenesArray [0].localPosition.x), transform.localPosition.y, transform.localPosition.z);

	}

	public void OnUserEndDrag () {
		// snapAnim is cleared only by OnUserBeginDrag or OnDestroy, not when a snap finishes.
		if (snapAnim != null) {
			return;
		}

		// if user is not dragging it will snap to current state, otherwise find targetstate that is closer to the point on enddrag 
		Transform targetState = null;
		float targetStateOffset = 0f;

		// Content right of the current resting x means the drag headed toward the previous screen;
		// at either end the candidate is the current screen.
		if (-ScenesArray [(int)State].localPosition.x < transform.localPosition.x) {
			targetState = ScenesArray [Mathf.Max (0, (int)State - 1)];
			targetStateOffset = -300f;
		} else {
			targetState = ScenesArray [Mathf.Min (ScenesArray.Count - 1, (int)State + 1)];
			targetStateOffset = 300f;
		}

		if (targetState != ScenesArray [(int)State]) {
			var targetStateWithOffset = -targetState.localPosition;
			targetStateWithOffset.x += targetStateOffset;

			// The neighbour's point is moved 300 toward the current screen. E.g. with y and z at
			// zero, the current screen rests at 0 and the neighbour at 1000, so the point is 700.
			// Release at 400 switches (300 versus 400); release at 300 stays (400 versus 300).
			if ((targetStateWithOffset - transform.localPosition).magnitude < (-ScenesArray [(int)State].localPosition - transform.localPosition).magnitude) {
					SetState ((MainSceneState)ScenesArray.IndexOf (targetState), true);
					return;
			} 
		}

		SetState (State, true);
	}
    #endregion

    #region Command receiving

    public bool Receive(Command command)
    {
        var cmd = command as InternalCommand;

        if (cmd == null)
            return false;

        if (cmd.Type == "mainscreen.focusscreen")
        {
            // "animate" is optional and defaults to false.
            var scene = (MainSceneState)cmd.Params["screen"];
            var animate = false;

            if (cmd.Params.ContainsKey("animate"))    // animate is optional 
            {
                animate = (bool)cmd.Params["animate"];
            }

            SetState(scene, animate);
            return true;
        }

        return false;
    }
    #endregion

    private void RaiseScreenDisplayed ()
    {
        if (StateChanged != null) {
            StateChanged (state);
        }
    }
}
