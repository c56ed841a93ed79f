/*
 * Listens to Server commands for its whole lifetime; on an InternalCommand of type
 * "battlescene.tutorial" it starts the tutorial and returns true to mark the command handled, and
 * returns false for anything else.
 */
using UnityEngine;

public class BattleSceneTutorialCheck : MonoBehaviour, ICommandReceiver
{
	public BattleSceneTutorialScript Tutorial;

	void Start()
	{
		Server.Instance.Subscribe( this );
	}

	void OnDestroy()
	{
		Server.Instance.Unsubscribe( this );
	}

	public bool Receive( Command command )
	{
		var ic = command as InternalCommand;

		if( ic != null && ic.Type == "battlescene.tutorial" )
		{
			Logger.Instance.Log( LogTag.BattleTutorial, "Received internal request for tutorial" );

			Tutorial.StartTutorial();

			return true;
		}

		return false;
	}
}
