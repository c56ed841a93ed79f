using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows both sides' names and portraits in the battle, filled from game.opponent_info. The
/// player's own side comes from the battle overlay's settings, or the own portrait without them.
/// </summary>
public class NameAndPortraits : MonoBehaviour, ICommandReceiver
{
	public Text OwnName;
	public Text OppName;
	public Image OwnPortrait;
	public Image OppPortrait;

	public bool Receive(Command command)
	{
		var cmd = command as ExtensionCommand;
		if (cmd == null || cmd.Cmd != Requests.OppInfo)
		{
			return false;
		}

		var portraits = Singleton<PortraitsService>.Instance;
		var settings = BattleHat.Settings;

		OwnName.text = settings != null ? settings.OwnInfo.Alias : string.Empty;
		OwnPortrait.sprite = settings != null ? portraits.LoadPortrait(settings.OwnInfo.Portrait) : portraits.LoadOwnPortrait();

		// Translated like the overlay's opponent alias, so fixed names such as "the goat" are
		// localized.
		OppName.text = Localization.Translate(cmd.Params["opponentAlias"] as string);
		OppPortrait.sprite = portraits.LoadPortrait(cmd.Params["opponentPortait"] as string);
		return true;
	}
}
