/*
 * Runs a scripted practice battle by feeding the scene's RoundResolver messages built locally.
 * StartTutorial swaps the resolver's Sender for an InternalSender, so each "game.play" the player
 * sends comes back to OnPlayerPlayed, which builds the round's commands, advances roundCounter and
 * hands a RoundResolve to the resolver. roundCounter is the shared state that picks which tip
 * shows, which of the player's three items are playable and how the opponent chooses.
 * InteractionBlocker is raised during round animations and dropped in OnAnimationsEnded, and
 * ShowTip waits until it is down; tips then chain through their Hid events.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Sfs2X.Entities.Data;
using SystemScripts.Items;

public class BattleSceneTutorialScript : MonoBehaviour
{
	/// <summary>
	/// Both names go into every generated message as playerName, from or target, so they must match
	/// across SetStartInfo, SendBattleBegin and the round commands.
	/// </summary>
	private const string OPP_NAME = "the goat";
	private const string OWN_NAME = "scavenger";

	/// <summary>
	/// Rounds the player has played, 0 before the first play; incremented in OnPlayerPlayed before
	/// tips and item limits are recomputed, so those describe the next round.
	/// </summary>
	private int roundCounter;

	public RoundResolver RoundResolver;
	public NameAndPortraits NameAndPortraits;
	public BattleBuildWidget BuildWidget;
	public HeroWidget OwnHeroWidget;
	public HeroWidget OppHeroWidget;
	public BattleField BattleField;

	public GameObject InteractionBlocker;

	public TipScript[] Tips;
    public TipScript LateTip;

	/// <summary>
	/// Pending delayed call that shows the opponent as having played, kept so GoatPlays can kill it
	/// before scheduling another.
	/// </summary>
	private Tween goatPlayTween;

	void Start ()
	{
		for( int i = 0; i < Tips.Length; i++ )
			Tips[ i ].Hid += OnTipHid;
	}

	void OnDestroy()
	{
		for( int i = 0; i < Tips.Length; i++ )
        	Tips[ i ].Hid -= OnTipHid;

		// Added only in StartTutorial; removing a handler that was never added does nothing.
		RoundResolver.OnRoundResolvedAnims -= OnAnimationsEnded;
	}

	public void StartTutorial()
	{
		// Falls back to the goldie portrait when no battle settings exist.
		var settings = BattleHat.Settings;
		if( settings != null )
		{
			OwnHeroWidget.SetPortrait( settings.OwnInfo.Portrait );
		}
		else
		{
			OwnHeroWidget.SetPortrait( Character.goldie.ToString() );
		}

		// Subscribed before any round is sent, so the end of every round's animations reaches
		// OnAnimationsEnded.
		RoundResolver.OnRoundResolvedAnims += OnAnimationsEnded;

		gameObject.SetActive( true );

		// From here the player's outgoing commands go to InternalSender, which passes only
		// "game.play" on to OnPlayerPlayed.
		RoundResolver.Sender = new InternalSender( this );

		// Opponent info goes out before the battle begin message; the first tip and the round 0
		// item limits follow with roundCounter still 0.
		SetStartInfo();
		SendBattleBegin();
		ShowTip();
		EnableDisableItemsOfPlayer();
	}

	private void SetStartInfo()
	{
		RoundResolver.OwnName = OWN_NAME;
		// Each GenBuild call makes a new array with the same three items, so both fighters hold
		// identical builds.
		RoundResolver.OwnBuild = GenBuild();

		// Name and portrait info

		var opp_info = new ExtensionCommand( "game.opponent_info" );
		opp_info.Params.Add( "opponentName", OPP_NAME );
		opp_info.Params.Add( "opponentBuild", GenBuild() );
		opp_info.Params.Add( "opponentPortait", "goat" );
		opp_info.Params.Add( "opponentAlias", OPP_NAME );
		RoundResolver.Receive( opp_info );
		NameAndPortraits.Receive( opp_info );
	}

	private void SendBattleBegin()
	{
		var sfso = SFSObject.NewInstance();
		var vitals = SFSArray.NewInstance();

		var own = SFSObject.NewInstance();
		own.PutUtfString( "playerName", OWN_NAME );
		own.PutInt( "health", 200 );
		own.PutInt( "energy", 45 );
		vitals.AddSFSObject( own );
		var opp = SFSObject.NewInstance();
		opp.PutUtfString( "playerName", OPP_NAME );
		opp.PutInt( "health", 30 );
		opp.PutInt( "energy", 75 );
		vitals.AddSFSObject( opp );

		sfso.PutSFSArray( "vitals", vitals );

		RoundResolver.OnBattleBegin( new GameBegin( sfso ) );

		// Step 0 marks the battle start; OnPlayerPlayed reports steps 1 upward, one per round.
		AnalyticsService.Instance.PlayerReachedTutorialStep( 0 );
	}

	private void OnPlayerPlayed( int itemIndex )
	{
		// Both sides share this build, so itemIndex and oppIndex both index into it.
		var build = GenBuild();
		var ownItem = build[ itemIndex ];
		// Reads roundCounter before the increment below, so the choice uses the round being
		// played.
		int oppIndex = OppItemPlayedIndex( build, ownItem );
		var oppItem = build[ oppIndex ];

		var rrData = SFSObject.NewInstance();
		rrData.PutSFSArray( "commands", ResolveRoundCommands( ownItem, oppItem ) );
		rrData.PutSFSArray( "playerPlays", GenPlayerPlays( itemIndex, oppIndex ) );
		var rr = new RoundResolve( rrData );

		roundCounter++;

		AnalyticsService.Instance.PlayerReachedTutorialStep( roundCounter );

		// Recomputed with the new roundCounter, so the limits apply to the next round.
		EnableDisableItemsOfPlayer();

		// After rounds 1 to 3 input stays blocked until the animations end; from round 4 no block
		// is raised, the opponent's play is shown after a delay and clearing LateTip stops a
		// pending late tip.
		if( roundCounter < 4 )
			InteractionBlocker.SetActive( true );
		else
		{
			GoatPlays();
            LateTip = null;
		}

		// Resolved last, after the blocker is set, so the animations that end in OnAnimationsEnded
		// start with input already blocked.
		RoundResolver.OnRoundResolve( rr );
	}

	/// <summary>
	/// Drops the input block, shows any tip for the new round and, once the opponent's health is 0
	/// or below, sends a win GameEnd and reports the tutorial finish.
	/// </summary>
	private void OnAnimationsEnded( IItemData __, bool ___ )
	{
		InteractionBlocker.SetActive( false );
		ShowTip();

		if( OppHeroWidget.GetHealth() <= 0 )
		{
			var ge = new GameEnd();
			ge.PlayerWon = OWN_NAME;
			ge.Result = "Win";
			ge.RoundResolve = null;

			RoundResolver.OnBattleEnd( ge );

			AnalyticsService.Instance.PlayerReachedTutorialFinish();
		}
	}

	/// <summary>
	/// Shows the first unshown tip in Tips whose ShowOnRound equals roundCounter, or calls
	/// OnTutorialDone when none is left for this round; does nothing while input is blocked, so
	/// tips wait for the round's animations.
	/// </summary>
	private void ShowTip()
	{
		if( InteractionBlocker.activeSelf )
			return;

		foreach( var tip in Tips )
		{
			if( !tip.HasBeenShown && tip.ShowOnRound == roundCounter )
			{
				tip.Show();
				// Show sets HasBeenShown at once, so in round 3 showing the last tip in Tips
				// unlocks all items here.
				EnableDisableItemsOfPlayer();

				return;
			}
		}

		OnTutorialDone();
	}

	/// <summary>
	/// A hidden tip leads straight to the next tip of the same round, or to OnTutorialDone.
	/// </summary>
	private void OnTipHid( TipScript tip )
	{
		ShowTip();
	}

	/// <summary>
	/// Runs each time ShowTip finds no tip left for the current round: schedules the opponent's
	/// play and, 10 seconds later, shows LateTip unless OnPlayerPlayed cleared it in round 4 or
	/// later.
	/// </summary>
	private void OnTutorialDone()
	{
		GoatPlays();

		this.Invoke( () =>
		{
            if( LateTip == null )
                return;

            LateTip.Show();
		}, 10f );
	}

	/// <summary>
	/// Only one delayed show can be pending: a second call within 4 seconds cancels the first and
	/// restarts the wait.
	/// </summary>
	private void GoatPlays()
	{
		if( goatPlayTween != null )
		{
			goatPlayTween.Kill();
			goatPlayTween = null;
		}

		goatPlayTween = this.Invoke( () =>
		{
			BattleField.ShowOpponentHasPlayed();
		}, 4f );
	}

	/// <summary>
	/// Rounds 0 to 2 always pick item 0. From round 3 the opponent picks item 2 below 20 energy,
	/// item 0 against a Shield, otherwise item 0 or 1 at random, since integer Random.Range
	/// excludes the upper bound. Example: roundCounter 3 and opponent energy 15 give index 2.
	/// </summary>
	private int OppItemPlayedIndex( ItemData[] build, IItemData playerItem )
	{
		int index = 0;

		if( roundCounter >= 3 )
		{
			int oppEnergy = OppHeroWidget.GetEnergy();

			if( oppEnergy < 20 )
				index = 2;
			else
			{
				if( playerItem.Type == ItemType.Shield )
					index = 0;
				else
					index = UnityEngine.Random.Range( 0, 2 );
			}
		}
		else
			index = 0;

		return index;
	}

	/// <summary>
	/// Round 0 leaves only item 0 playable, round 1 only item 1, round 2 only item 2; round 3
	/// disables all until the last tip in Tips has been shown; later rounds, and round 3 after that
	/// tip, leave everything enabled.
	/// </summary>
	private void EnableDisableItemsOfPlayer()
	{
		// Everything is re-enabled first so limits from the previous round never carry over.
		BuildWidget.EnableAllItems();

		int[] disableIndexes = null;

		if( roundCounter == 0 )
		{
			disableIndexes = new int[] { 1, 2 };
		}
		else if( roundCounter == 1 )
		{
			disableIndexes = new int[] { 0, 2 };
		}
		else if( roundCounter == 2 )
		{
			disableIndexes = new int[] { 0, 1 };
		}
		else if( roundCounter == 3 && !Tips[ Tips.Length - 1 ].HasBeenShown )
		{
			disableIndexes = new int[] { 0, 1, 2 };
		}

		if( disableIndexes != null )
			BuildWidget.DisableItems( disableIndexes );
	}

	private ItemData[] GenBuild()
	{
		return new ItemData[]
		{
			ItemDataFaker.CreateItemDataFromItemID( 1 ),
			ItemDataFaker.CreateItemDataFromItemID( 100 ),
			ItemDataFaker.CreateItemDataFromItemID( 200 )
		};
	}

	private ISFSArray GenPlayerPlays( int ownItemIndex, int oppItemIndex )
	{
		var plays = SFSArray.NewInstance();

		var pp = SFSObject.NewInstance();
		pp.PutUtfString( "playerName", OWN_NAME );
		pp.PutInt( "itemIndex", ownItemIndex );
		plays.AddSFSObject( pp );
		pp = SFSObject.NewInstance();
		pp.PutUtfString( "playerName", OPP_NAME );
		pp.PutInt( "itemIndex", oppItemIndex );
		plays.AddSFSObject( pp );

		return plays;
	}

	// Commands Generating //

	private static ISFSArray ResolveRoundCommands( IItemData ownItem, IItemData oppItem )
	{
		// Costs, then attacks, then recharges: RechargeItem raises a DamageCommand aimed at the
		// recharger, which must already be in the array.
		var commands = SFSArray.NewInstance();

		CostForItem( commands, ownItem, OWN_NAME );
		CostForItem( commands, oppItem, OPP_NAME );
		AttackItem( commands, ownItem, OWN_NAME, oppItem, OPP_NAME );
		AttackItem( commands, oppItem, OPP_NAME, ownItem, OWN_NAME );
		RechargeItem( commands, ownItem, OWN_NAME, oppItem, OPP_NAME );
		RechargeItem( commands, oppItem, OPP_NAME, ownItem, OWN_NAME );

		return commands;
	}

	/// <summary>
	/// Adds a CostCommand charging the item's cost to target, the player who played it; free items
	/// add nothing.
	/// </summary>
	private static void CostForItem( ISFSArray commands, IItemData item, string target )
	{
		if( item.Cost == 0 )
			return;

		int cost = item.Cost;

		var dec = SFSObject.NewInstance();
		dec.PutUtfString( "name", "CostCommand" );
		dec.PutInt( "energyCost", cost );
		dec.PutUtfString( "target", target );
		commands.AddSFSObject( dec );
	}

	/// <summary>
	/// Only weapons attack. A Shield on the other side splits the damage: the reduced amount goes
	/// in the DamageCommand and the blocked rest in a DefendCommand added before it. Example: if
	/// DecreaseWithPercent turns 20 into 15, defendedDamage is 5 and damage is 15. Damage of 0
	/// still yields a DamageCommand.
	/// </summary>
	private static void AttackItem( ISFSArray commands, IItemData attackItem, string attacker, IItemData defenderItem, string defender )
	{
		if( attackItem.Type != ItemType.Weapon )
			return;

		int damage = attackItem.Damage;

		// Shield will Block //
		if( defenderItem.Type == ItemType.Shield )
		{
			var defDamage = damage.DecreaseWithPercent( defenderItem.ShieldingPercent );
			int defBlock = damage - defDamage;
			damage = defDamage;

			var def = SFSObject.NewInstance();
			def.PutUtfString( "name", "DefendCommand" );
			def.PutUtfString( "from", defender );
			def.PutUtfString( "target", defender );
			def.PutInt( "defendedDamage", defBlock );
			commands.AddSFSObject( def );
		}

		var dmg = SFSObject.NewInstance();
		dmg.PutUtfString( "name", "DamageCommand" );
		dmg.PutUtfString( "from", attacker );
		dmg.PutUtfString( "target", defender );
		dmg.PutInt( "damage", damage );
		commands.AddSFSObject( dmg );
	}

	/// <summary>
	/// Only Recharger items act. When the opponent played a Weapon, the first DamageCommand
	/// targeting the recharger gets Vulnerability added, e.g. damage 10 with vulnerability 5
	/// becomes 15; a RechargeCommand for the recharger's energy follows either way.
	/// </summary>
	private static void RechargeItem( ISFSArray commands, IItemData rechargeItem, string recharger, IItemData oppItem, string opp )
	{
		if( rechargeItem.Type != ItemType.Recharger )
			return;

		int vulnerability = rechargeItem.Vulnerability;

		// Incease the damage of attacker. //
		if( oppItem.Type == ItemType.Weapon )
		{
			for( int i = 0; i < commands.Size(); i++ )
			{
				var cmd = commands.GetSFSObject( i );
				var cmdName = cmd.GetUtfString( "name" );
				var cmdTarget = cmd.GetUtfString( "target" );
				if( cmdName == "DamageCommand" && cmdTarget == recharger )
				{
					cmd.PutInt( "damage", cmd.GetInt( "damage" ) + vulnerability );
					break;
				}
			}
		}

		// Recharge. //
		var rec = SFSObject.NewInstance();
		rec.PutUtfString( "name", "RechargeCommand" );
		rec.PutUtfString( "from", recharger );
		rec.PutUtfString( "target", recharger );
		rec.PutInt( "energyIncrease", rechargeItem.Recharge );
		commands.AddSFSObject( rec );
	}

	/// <summary>
	/// Given to RoundResolver as its Sender: only an ExtensionCommand "game.play" is acted on, its
	/// itemIndex param cast to int; every other command is dropped.
	/// </summary>
	private class InternalSender : IRRSender
	{
		private BattleSceneTutorialScript tutorialScript;

		public InternalSender( BattleSceneTutorialScript ts )
		{
			tutorialScript = ts;
		}

		public void Send( Command cmd )
		{
			var ec = cmd as ExtensionCommand;
			if( ec != null && ec.Cmd == "game.play" )
				tutorialScript.OnPlayerPlayed( (int)ec.Params[ "itemIndex" ] );
		}
	}
}
