/*
 * Provides a small finite state machine, the shared base for connection states, and Game Center
 * error messages. FSM keeps one instance per state, makes the first added state current without
 * calling its OnEnter, and forwards events and FixedUpdate ticks to the current state only. A
 * state requests a change by raising GoToStateEvt with a target type. The FSM then finds the
 * registered instance of exactly that type, calls OnExit on the old state, swaps, and calls
 * OnEnter with the previous state and any data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ConnectionHandling {
	public abstract class FSMEvent {
		protected FSMEvent() {
		}
	}

	public abstract class FSMState {
		
		public event Action<Type, object> GoToStateEvt;

		public abstract void OnEnter(FSMState previousState, object data = null);
		public abstract void OnExit(FSMState nextState);
		public abstract void OnEvent (FSMEvent e);

		protected virtual void GoToState(Type type, object data = null) {
			// The event is invoked without a null check, so a state must be added to an FSM before
			// it calls GoToState.
			GoToStateEvt (type, data);
		}

		public virtual void FixedUpdate () {

		}
	}

	public class FSM {
		private List<FSMState> states = new List<FSMState> ();

		public FSMState CurrentState { get; private set; }

		public FSM AddState(FSMState state) {
			// Only the first added state becomes current, and it never receives OnEnter.
			if (CurrentState == null) {
				CurrentState = state;
			}
			states.Add (state);
			// Subscribing to each state's event is what lets states trigger their own transitions.
			state.GoToStateEvt += GoToState;
			return this;
		}

		public void ReceiveEvent(FSMEvent e) {
			CurrentState.OnEvent (e);
		}

		public void FixedUpdate() {
			CurrentState.FixedUpdate ();
		}

		private void GoToState(Type type, object data = null) {
			foreach (FSMState state in states) {
				// Matches the exact runtime type, not subclasses; a request for the current
				// state's own type exits and re-enters that same instance.
				if (state.GetType () == type) {
					CurrentState.OnExit (state);
					FSMState oldState = CurrentState;
					CurrentState = state;
					CurrentState.OnEnter (oldState, data);
					return;
				}
			}

			// Reached only when no added state has the requested type.
			throw new UnityException ("Could not find state of type " + type.Name);
		}
	}

	public static class GameCenterMeaningfulErrors {

		private const string genericGCErrorMsg = "Not able to authenticate with Game Center. We use Game Center for authentication.";

		// GKError from Unity SDK
		public enum GKError : int {
			/// <summary>
			/// Starts at 1 and each later member counts up by one, so GKErrorCancelled is 2 and
			/// GKErrorUserDenied is 4.
			/// </summary>
			GKErrorUnknown = 1,
			GKErrorCancelled,
			GKErrorCommunicationsFailure,
			GKErrorUserDenied,
			GKErrorInvalidCredentials,
			GKErrorNotAuthenticated,
			GKErrorAuthenticationInProgress,
			GKErrorInvalidPlayer,
			GKErrorScoreNotSet,
			GKErrorParentalControlsBlocked,
			GKErrorPlayerStatusExceedsMaximumLength,
			GKErrorPlayerStatusInvalid,
			GKErrorMatchRequestInvalid,
			GKErrorUnderage,
			GKErrorGameUnrecognized,
			GKErrorNotSupported,
			GKErrorInvalidParameter,
			GKErrorUnexpectedConnection,
			GKErrorChallengeInvalid,
			GKErrorTurnBasedMatchDataTooLarge,
			GKErrorTurnBasedTooManySessions,
			GKErrorTurnBasedInvalidParticipant,
			GKErrorTurnBasedInvalidTurn,
			GKErrorTurnBasedInvalidState,
			GKErrorInvitationsDisabled,
			GKErrorPlayerPhotoFailure,
			GKErrorUbiquityContainerUnavailable
		}

		static GameCenterMeaningfulErrors() {
			Msgs = new Dictionary<int, string> ();
			Msgs.Add ((int)GKError.GKErrorUnknown, "Something went wrong with Game Center login. We have no idea what! Try again later.");
			Msgs.Add ((int)GKError.GKErrorCancelled, "Authentication was cancelled by user. I guess you do not want Game Center after all.");
			Msgs.Add ((int)GKError.GKErrorCommunicationsFailure, "There was connection problem with Game Center. Check your internet connection or try again later.");
			Msgs.Add ((int)GKError.GKErrorInvalidCredentials, "Your cridential were wrong for Game Center. They should be the same as your Apple ID. Go to Settings > Game Center and try logging.");
			Msgs.Add ((int)GKError.GKErrorGameUnrecognized, "Game Center is not recoginzed! You lazy bum! Go click Game Center enable in XCode!");

			// These entries reuse existing strings: GetMsg(4) returns the cancellation text, and
			// codes 6 and 7 return the credentials text.
			Msgs [(int)GKError.GKErrorUserDenied] = Msgs [(int)GKError.GKErrorCancelled];
			Msgs [(int)GKError.GKErrorNotAuthenticated] = Msgs [(int)GKError.GKErrorInvalidCredentials];
			Msgs [(int)GKError.GKErrorAuthenticationInProgress] = Msgs [(int)GKError.GKErrorInvalidCredentials];
		}

		private static Dictionary<int, string> Msgs;

		public static string GetMsg(int code) {
			// Codes without an entry, such as 0 or 8 (GKErrorInvalidPlayer), get the generic
			// message.
			if (Msgs.ContainsKey (code))
				return Msgs [code];
			else
				return genericGCErrorMsg;
		}
	}

	public abstract class HandlerState : FSMState {
		protected HandlerState() {
		}

		/// <summary>
		/// Each transition is logged as source &gt;&gt;&gt; target before the FSM performs it.
		/// </summary>
		protected override void GoToState (Type type, object data = null) {
			Logger.Instance.Log (LogTag.ConnectionHandler, string.Format ("FSM: [{0}] >>> [{1}]", GetType().Name, type.Name));
			base.GoToState (type, data);
		}

		public override void OnEnter (FSMState previousState, object data = null) {
		}

		public override void OnExit (FSMState nextState) {
		}

		/// <summary>
		/// Subclasses call this base first so that each received event is logged with the name of
		/// the state receiving it.
		/// </summary>
		public override void OnEvent (FSMEvent e) {
			Logger.Instance.Log (LogTag.ConnectionHandler, string.Format ("FSM: [{0}] OnEvent {1}", GetType().Name, e.GetType().Name));
		}
	}

	public class Disabled : HandlerState {

		public Disabled() : base() {
			
		}

		public override void OnEnter (FSMState previousState, object data) {
			// Online status is announced only when leaving LoggedServer_LoggedGC or
			// LoggedServer_GenID; leaving LoggedServer_NotLoggedGC raises nothing here.
			if (previousState.GetType () == typeof(LoggedServer_LoggedGC) || previousState.GetType () == typeof(LoggedServer_GenID)) {
				Singleton<ConnectionHandler>.Instance.RaiseOnlineStatusChanged ();
			}
		}

		public override void OnEvent(FSMEvent e) {
			base.OnEvent (e);
			if (e is Evt_Enable) {
				Evt_Enable o = (Evt_Enable)e;
				// Only an enable event leaves Disabled, choosing either the Game Center branch or
				// the generated-id branch; a disable event is ignored here.
				if (o.Enabled) {
					if (o.UseGameCenter)
						GoToState (typeof(NotConnectedServer_NotLoggedGC));
					else
						GoToState (typeof(NotConnectedServer_GenID));
				}
			}
		}
	}
}
