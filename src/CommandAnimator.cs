/*
 * Plays one battle round on screen from a list of server commands and the item each player used.
 * SetNames, Play for each player and SetCommands fill the shared state. The Animate coroutine then
 * runs the highlight commands, primes each item Animator with what the opponent used, and starts
 * the player whose item orders first. Animation events arrive through the public methods and apply
 * damage, recharge and hits to the hero and status widgets at the frames where they fire. An item
 * appearing can also start the opponent's attack early. AllAnimsEnded then clears the commands and
 * items, so the setters must be called again for the next round.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Sfs2X.Entities.Data;
using SystemScripts.Items;
using UnityEngine;

public class CommandAnimator : MonoBehaviour {

    public BattleField BattleField;
    public HeroWidget OppHeroWidget;
    public HeroWidget OwnHeroWidget;
    public StatusEffectsWidget OwnStatusEffectsWidget;
    public StatusEffectsWidget OppStatusEffectsWidget;
    public BattleBuildWidget BuildWidget;
    public GameObject ItemsBase;
    /// <summary>
    /// Seconds between starting the Cleanse effect on the hero widget and removing the target's
    /// status effects.
    /// </summary>
    public float DELAY_CLEANSE = 0.3f;

    /// <summary>
    /// Index 0 is the own player and index 1 the opponent; IsOpp, Opp, OppItem and the public event
    /// methods all rely on this order.
    /// </summary>
    private string[] playerNames;
    private Dictionary<string, HeroWidget> heroWidgets;
    private Dictionary<string, StatusEffectsWidget> statusEffectsWidgets;
    private Dictionary<string, Animator> itemAnimators;
    /// <summary>
    /// True while ExecuteAnim runs for that player; Animate polls it when the second animation was
    /// started by an animation event rather than by Animate itself.
    /// </summary>
    private Dictionary<string, bool> itemAnimExecuting;
    /// <summary>
    /// Item id per player for the current round; -1 marks a player with nothing to animate.
    /// </summary>
    private Dictionary<string, int> itemPlays;

    /// <summary>
    /// Server commands for the current round, set by SetCommands and nulled by AllAnimsEnded; every
    /// lookup below reads this array, so it must be set before Animate.
    /// </summary>
    private ISFSArray commands;

	private void Awake () {
        itemAnimators = new Dictionary<string, Animator>();
        itemPlays = new Dictionary<string, int>();
        itemAnimExecuting = new Dictionary<string, bool>();
    }

    /// <summary>
    /// Both dictionaries are built with collection initializers, which call Add, so equal names
    /// throw an ArgumentException.
    /// </summary>
    public void SetNames(string ownName, string oppName) {
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "SetNames ownName: " + ownName + " oppName: " + oppName);
        playerNames = new string[]{ ownName, oppName };
        heroWidgets = new Dictionary<string, HeroWidget> { { ownName, OwnHeroWidget }, { oppName, OppHeroWidget } };
        statusEffectsWidgets = new Dictionary<string, StatusEffectsWidget> { { ownName, OwnStatusEffectsWidget }, { oppName, OppStatusEffectsWidget } };
    }

    public void Play(string playerName, int itemId) {
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Play " + playerName + " item(" + itemId +")");
        // A negative id leaves no animator (see FindAnimatorForItem), and ExecuteAnim treats -1 as
        // a disabled player.
        itemPlays[playerName] = itemId;
        itemAnimators[playerName] = FindAnimatorForItem(itemId);
    }

    public void SetCommands(ISFSArray commands) {
        this.commands = commands;
    }

    /// <summary>
    /// Matches the number before the first '_' in each child name of ItemsBase, so a child named
    /// "12_Name" serves item 12. int.Parse throws if that prefix is not a number, and an Exception
    /// is thrown when no child matches.
    /// </summary>
    private Animator FindAnimatorForItem(int itemId) {
        if (itemId < 0) {
            return null;
        }
        foreach (Transform child in ItemsBase.transform) {
            GameObject gameObject = child.gameObject;
            int id = int.Parse(gameObject.name.Split(new char[] {'_'}, StringSplitOptions.RemoveEmptyEntries)[0]);
            if (id == itemId) {
                return gameObject.GetComponent<Animator>();
            }
        }
        throw new Exception("Base Animation GameObject Animator not found. Item id: " + itemId);
    }

    public IEnumerator Animate() {
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, " ============== Animate =============== ");
        // Highlight commands (poison damage, costs) play out fully before any item animation
        // starts.
        yield return StartCoroutine(ExecuteHighlightedCommands());

        // Each player's item type is written onto the opponent's animator, so that animator can
        // play the matching attack or defend reaction.
        foreach (string playerName in playerNames) {
            itemAnimExecuting[playerName] = false;
            int itemId = itemPlays[playerName];
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, string.Format("Setup player({0}) with item id[{1}]",playerName,itemId));
            string oppName = Opp(playerName);
            Animator oppAnimator = itemAnimators[oppName];
            if (oppAnimator != null) {
                CheckIfAttackAndSetOnOppAnimator(itemId, oppAnimator);
                CheckIfDefendAndSetOnOppAnimator(itemId, oppAnimator);
            }
            Animator itemAnimator = itemAnimators[playerName];
            if (itemAnimator != null) {
                itemAnimator.enabled = true;
            }
        }

        string playerNameWithLowestOrder = StartingPlayer();
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Starting player (" + playerNameWithLowestOrder + ")");
        // The first animation is awaited; while it runs, an ItemAppearedOfPlayer event may already
        // start the other player's attack.
        yield return StartCoroutine(ExecuteAnim(playerNameWithLowestOrder));

        Animator firstPlayerAnimator = itemAnimators[playerNameWithLowestOrder];
        string otherPlayer = Opp(playerNameWithLowestOrder);
        Animator otherItemAnimator = itemAnimators[otherPlayer];
        if (otherItemAnimator != null) {
            var otherStateInfo = otherItemAnimator.GetCurrentAnimatorStateInfo(0);
            // "Default" means the other animation has not been started yet. When both players used
            // the same item, they share one Animator, which is now at "End" after the first run,
            // so it is started again.
            if (otherStateInfo.IsName("Default") || (otherItemAnimator == firstPlayerAnimator && otherStateInfo.IsName("End"))) {
                Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Second player start (" + otherPlayer + ")");
                yield return StartCoroutine(ExecuteAnim(otherPlayer));
            } else {
                Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Waiting for Second player animation end (" + otherPlayer + ")");
                // The other animation was already started by an animation event, so wait until its
                // ExecuteAnim clears the flag.
                while (itemAnimExecuting[otherPlayer]) {
                    yield return null;
                }   
            }        
        }
        yield return StartCoroutine(AllAnimsEnded());
    }

    /// <summary>
    /// Picks the player with the lowest AnimOrderForItem value; the strict comparison keeps the own
    /// player on a tie. Example: own weapon 50 scores 100 and opponent item 103 scores 5 + 10 = 15,
    /// so the opponent starts.
    /// </summary>
    private string StartingPlayer() {
        string res = playerNames[0];
        int order = int.MaxValue;
        foreach (string playerName in playerNames) {
            int itemId = itemPlays[playerName];
            int minimumOrder = AnimOrderForItem(itemId, IsOpp(playerName));
            if (minimumOrder < order) {
                order = minimumOrder;
                res = playerName;
            }
        }
        return res;
    }

    /// <summary>
    /// Lower values play first: +5 for the opponent, +10 for a cleanse item, +100 for a weapon or
    /// grenade. Own values are 0, 10, 100 or 110 and opponent values are 5, 15, 105 or 115, so the
    /// two can never tie.
    /// </summary>
    private int AnimOrderForItem(int itemId, bool opp) {
        int value = 0;
        if (opp) {
            value += 5;
        }
        if (IsCleanse(itemId)) {
            value += 10;
        }
        if (IsAttackItem(itemId)) {
            value += 100;
        }
        return value;
    }

    private IEnumerator ExecuteAnim(string playerName) {
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "[ Execute Animation of Player(" + playerName + ") ]");
        if (itemPlays[playerName] == -1) {
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Player is disabled");
            yield break;
        }
        itemAnimExecuting[playerName] = true;
        // The cost command is applied here only for the opponent entry, before its blood cost.
        if (playerNames[1] == playerName) {
            ExecuteCostOnPlayer(playerName);
        }
        ExecuteBloodCommandOnPlayer(playerName);
        int itemId = itemPlays[playerName];
        if (IsAttackItem(itemId)) {
            var tween = statusEffectsWidgets[playerName].HighlightStatusEffect("Empower");
            if (tween != null) {
                yield return tween.WaitForCompletion();
            }
        } else if (IsRecharge(itemId)) {
            // Overcharge is highlighted for battery ids 200–249, or for any other recharge item
            // when the opponent's item is not a weapon.
            if (IsBattery(itemId) || !IsWeapon(OppItem(playerName))) {
                var tween = statusEffectsWidgets[playerName].HighlightStatusEffect("Overcharge");
                if (tween != null) {
                    yield return tween.WaitForCompletion();
                }
            }
        }
        Animator itemAnimator = itemAnimators[playerName];
        // An animator left at "End" from an earlier run gets a Reset and one frame to leave that
        // state before Play is triggered.
        if (itemAnimator.GetCurrentAnimatorStateInfo(0).IsName("End")) {
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Reseting previous animator");
            itemAnimator.SetTrigger("Reset");
            yield return null;
        }
        itemAnimator.SetBool("Opp", IsOpp(playerName));
        // Clears any Hit trigger left pending so it cannot fire in this run.
        itemAnimator.ResetTrigger("Hit");
        itemAnimator.SetTrigger("Play");
        // Control returns only once the animator reaches "End", so status effects come after the
        // item animation.
        yield return StartCoroutine(itemAnimator.WaitForState("End"));
        yield return StartCoroutine(ExecuteStatusEffectFromPlayer(playerName));
        itemAnimExecuting[playerName] = false;
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "[ End Animation of Player(" + playerName + ") ]");
    }

    private System.Collections.IEnumerator ExecuteStatusEffectFromPlayer(string playerName) {
        var cleanseCommands = FindCommands(bc => {
            string from = bc.GetUtfString("from");
            string cmdName = bc.GetUtfString("name");
            return from == playerName && cmdName == "CleanseCommand";
        });
        // Only the first cleanse command from this player is used: it plays the Cleanse effect on
        // the target hero, waits DELAY_CLEANSE, then removes all of the target's status effects.
        if (cleanseCommands.Count > 0) {
            var cleanseCommand = cleanseCommands[0];
            string target = cleanseCommand.GetUtfString("target");
            HeroWidget heroWidget = heroWidgets[target];    
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Executing cleanse from Player(" + playerName + ") on (" + target + ")");  
            heroWidget.ActivateStatusEffect("Cleanse");
            yield return new WaitForSeconds(DELAY_CLEANSE);
            var statusEffectWidget = statusEffectsWidgets[target]; 
            yield return StartCoroutine(statusEffectWidget.RemoveAllStatusEffects());
        }
        var statusEffectCmds = FindCommands(bc => {
            string from = bc.GetUtfString("from");
            string cmdName = bc.GetUtfString("name");
            string type = bc.GetUtfString("type");
            return from == playerName && cmdName == "StatusEffectCommand" && type == "Add";
        });
        // Added effects are applied one at a time, in command order, each awaited before the next.
        foreach (var statusEffectCmd in statusEffectCmds) {
            string target = statusEffectCmd.GetUtfString("target");
            StatusEffect statusEffect = new StatusEffect(statusEffectCmd.GetSFSObject("statusEffect"));
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Adding " + statusEffect.Name + " from Player(" + playerName + ") on (" + target + ")");
            var statusEffectWidget = statusEffectsWidgets[target]; 
            yield return StartCoroutine(statusEffectWidget.AddStatusEffect(statusEffect));
        }
    }

    private IEnumerator ExecuteHighlightedCommands() {
        foreach (string playerName in playerNames) {
            // Selects commands that carry a status effect highlight and target this player. Unlike
            // FindCommand, FindCommands does not skip these.
            var highlightedCommands = FindCommands(bc => bc.ContainsKey("statusEffectHighlight") && bc.GetUtfString("target") == playerName);
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, string.Format("Found {0} highligh commands for player ({1})",highlightedCommands.Count, playerName));
            foreach (var command in highlightedCommands) {
                string highlightName = command.GetUtfString("statusEffectHighlight");
                string highlightTarget = command.GetUtfString("target");
                StatusEffectsWidget statusEffectWidget = statusEffectsWidgets[highlightTarget];
                Sequence seq = statusEffectWidget.HighlightStatusEffect(highlightName) as Sequence;
                // Half a second into the highlight the command is applied: damage is shown as
                // poison, a cost lowers energy, and other command names only highlight.
                seq.InsertCallback(0.5f,() => {    
                    string cmdName = command.GetUtfString("name");
                    if (cmdName == "DamageCommand") {
                        ExecuteDamageOnPlayer(playerName, command, true);
                    } else if (cmdName == "CostCommand") {
                        ExecuteCostOnPlayer(playerName, command);
                    }
                });
                yield return seq.WaitForCompletion();
            }
        }
    }
    
    private IEnumerator AllAnimsEnded()
    {
        commands = null;
        foreach (string playerName in playerNames) {
            // Resetting to -1 disables each player for ExecuteAnim until Play is called again.
            itemPlays[playerName] = -1;
            Animator itemAnimator = itemAnimators[playerName];
            if (itemAnimator != null) {
                itemAnimator.SetTrigger("Reset");
            }
        }
        // The animators get one frame to process the Reset trigger before they are disabled.
        yield return StartCoroutine(DisableAllAnimatorsNextFrame());
        yield return null;
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, " ============== End =============== ");
    }

    private IEnumerator DisableAllAnimatorsNextFrame() {
        yield return null;
        foreach (string playerName in playerNames) {
            Animator itemAnimator = itemAnimators[playerName];
            if (itemAnimator != null) {
                itemAnimator.enabled = false;
            }
        } 
    }

    private bool IsOpp(string playerName) {
        return playerName == playerNames[1];
    }

    private string Opp(string playerName) {
        return playerName == playerNames[1] ? playerNames[0] : playerNames[1];
    }

    private int OppItem(string playerName) {
        return playerName == playerNames[1] ? itemPlays[playerNames[0]] : itemPlays[playerNames[1]];
    }

    private void CheckIfAttackAndSetOnOppAnimator(int itemId,Animator animator) {
        // Tells the opponent's animator whether this item is a weapon (ids 0–99) or a grenade (ids
        // 300–399).
        animator.SetBool("WeaponAttack", IsWeapon(itemId));
        animator.SetBool("GrenadeAttack", IsGrenade(itemId));
    }

    private void CheckIfDefendAndSetOnOppAnimator(int itemId,Animator animator) {
        // Ids 100–199 are defend items.
        bool isDefending = itemId >= 100 && itemId < 200;
        animator.SetBool("Defend", isDefending);
    }

    /// <summary>
    /// With no command given, it finds this player's non-highlight CostCommand and does nothing if
    /// there is none. Example: energy 10 and energyCost 3 set energy to 7.
    /// </summary>
    private void ExecuteCostOnPlayer(string playerName, ISFSObject command = null) {
        if (command == null) {
            command = FindCommand(playerName, "CostCommand");
        }
        if (command != null) {
            HeroWidget heroWidget = heroWidgets[playerName];
            int energy = heroWidget.GetEnergy();
            int cost = command.GetInt("energyCost");
            heroWidget.SetEnergy(energy - cost, true);
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Execute CostCommand on Player(" + playerName + ") energyCost:" + cost);
        }
    }

    /// <summary>
    /// isPoison is passed to SetHealth; it is true only from the highlight path.
    /// </summary>
    private void ExecuteDamageOnPlayer(string playerName, ISFSObject command = null, bool isPoison = false) {
        if (command == null) {
            command = FindCommand(playerName, "DamageCommand");
        }
        if (command != null) {
            HeroWidget heroWidget = heroWidgets[playerName];
            int health = heroWidget.GetHealth();
            int damage = command.GetInt("damage");
            heroWidget.SetHealth(health - damage, true, isPoison);
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Found DamageCommand on Player(" + playerName + ") damage: " + damage);
        }
    }

    private void ExecuteRechargeOnPlayer(string playerName) {
        ISFSObject command = FindCommand(playerName, "RechargeCommand");
        if (command != null) {
            HeroWidget heroWidget = heroWidgets[playerName];
            int energy = heroWidget.GetEnergy();
            int energyIncrease = command.GetInt("energyIncrease");
            heroWidget.SetEnergy(energy + energyIncrease, true);
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Found RechargeCommand on Player(" + playerName + ") energyIncrease: " + energyIncrease);
        }
    }

    private void ExecuteDefendCommandOnPlayer(string playerName) {
        var defendCommands = FindCommands(command => {
            string cmdName = command.GetUtfString("name");
            string cmdTarget = command.GetUtfString("target");
            return (cmdName == "DefendCommand" || cmdName == "ProtectionCommand") && cmdTarget == playerName;
        });
        // Sums defendedDamage over every DefendCommand and ProtectionCommand aimed at the player;
        // the defended animation is shown only when the total is positive.
        if (defendCommands.Count > 0) {
            int defendAmount = 0;
            foreach (var command in defendCommands) {
                defendAmount += command.GetInt("defendedDamage");
            }
            HeroWidget heroWidget = heroWidgets[playerName];
            if (defendAmount > 0) {
                Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Found DefendCommand|ProtectionCommand on Player(" + playerName + ") defendedDamage: " + defendAmount);
                heroWidget.AnimateDefended(defendAmount);
            }
        }
    }

    private void ExecuteEnergyBurnOnPlayer(string playerName) {
        ISFSObject command = FindCommand(playerName, "EnergyBurnCommand");
        if (command != null) {
            HeroWidget heroWidget = heroWidgets[playerName];
            int energy = heroWidget.GetEnergy();
            int energyBurn = command.GetInt("burn");
            heroWidget.SetEnergy(energy - energyBurn, true);
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Found EnergyBurnCommand on Player(" + playerName + ") burn: " + energyBurn);
        }
    }

    /// <summary>
    /// Moves energyDelta from the targeted player to the opponent. Example: delta 2 takes 5 → 3 on
    /// the target and 4 → 6 on the opponent.
    /// </summary>
    private void ExecuteEnergyVampOnPlayer(string playerName) {
        ISFSObject command = FindCommand(playerName, "EnergyVampCommand");
        if (command != null) {
            HeroWidget heroWidget = heroWidgets[playerName];
            HeroWidget oppHeroWidget = heroWidgets[Opp(playerName)];
            int energyVamp = command.GetInt("energyDelta");
            heroWidget.SetEnergy(heroWidget.GetEnergy() - energyVamp, true);
            oppHeroWidget.SetEnergy(oppHeroWidget.GetEnergy() + energyVamp, true);
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Found EnergyVampCommand on Player(" + playerName + ") energyDelta: " + energyVamp);
        }
    }

    private void ExecuteBloodCommandOnPlayer(string playerName) {
        ISFSObject command = FindCommand(playerName, "BloodCostCommand");
        if (command != null) {
            HeroWidget heroWidget = heroWidgets[playerName];
            int bloodcost = command.GetInt("bloodcost");
            heroWidget.SetHealth(heroWidget.GetHealth() - bloodcost, true, false);
            Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Found BloodCost on Player(" + playerName + ") blood cost: " + bloodcost);
        }
    }

    /// <summary>
    /// Returns the first command matching target and name, skipping commands with a status effect
    /// highlight, so nothing applied through ExecuteHighlightedCommands is applied a second time.
    /// </summary>
    private ISFSObject FindCommand(string targetName, string commandName) {
        for (int i = 0; i < commands.Size(); i++) {
            ISFSObject cmd = commands.GetSFSObject(i);
            string target = cmd.GetUtfString("target");
            string name = cmd.GetUtfString("name");
            if (target == targetName && commandName == name && !cmd.ContainsKey("statusEffectHighlight")) {
                return cmd;
            }
        }
        return null;
    }

    private List<ISFSObject> FindCommands(Func<ISFSObject, bool> predicate) {
        List<ISFSObject> commandsToReturn = new List<ISFSObject>();
        for (int i = 0; i < commands.Size(); i++) {
            ISFSObject cmd = commands.GetSFSObject(i);
            if (predicate(cmd)) {
                commandsToReturn.Add(cmd);
            }
        }
        return commandsToReturn;
    }

    /// <summary>
    /// Item ids that count as cleanse items in AnimOrderForItem; 9 is also a weapon id, so it
    /// scores 110 for the own player.
    /// </summary>
    private static List<int> cleanseItems = new List<int>() { 9, 103, 203, 303 };
    private static bool IsAttackItem(int itemId) {
        return IsWeapon(itemId) || IsGrenade(itemId);
    }

    private static bool IsWeapon(int itemId) {
        return itemId >= 0 && itemId < 100;
    }

    private static bool IsRecharge(int itemId) {
        return itemId >= 200 && itemId < 300;
    }

    private static bool IsBattery(int itemId) {
        return itemId >= 200 && itemId < 250;
    }

    private static bool IsGrenade(int itemId) {
        return itemId >= 300 && itemId < 400;
    }

    private static bool IsCleanse(int itemId) {
        return cleanseItems.Contains(itemId);
    }

    //Animations Events methods

    private void ItemAppearedOfPlayer(string playerName) {
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Item appeared of Player(" + playerName + ")");
        string oppName = Opp(playerName);
        int itemId = itemPlays[oppName];
        if (IsAttackItem(itemId)) {
            // Starts the opponent's attack without awaiting it; Animate detects this through the
            // animator state and the itemAnimExecuting flag.
            StartCoroutine(ExecuteAnim(oppName));
        }
    }

    /// <summary>
    /// Applies, in order, damage, the Protection effect, the defended amount, energy burn and
    /// energy vamp to the named player.
    /// </summary>
    private void PlayDamageCommandOn(string playerName) {        
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Play damage on Player(" + playerName + ")");
        ExecuteDamageOnPlayer(playerName);
        heroWidgets[playerName].ActivateStatusEffect("Protection");
        ExecuteDefendCommandOnPlayer(playerName);
        ExecuteEnergyBurnOnPlayer(playerName);
        ExecuteEnergyVampOnPlayer(playerName);
    }

    private void HitOn(string playerName) {
        Singleton<Logger>.Instance.Log(LogTag.BattleAnimations, "Hit on Player(" + playerName + ")");
        // Triggers the hit reaction on the item animator of the player being hit, if that player
        // has one.
        Animator animator = itemAnimators[playerName];
        if (animator != null) {
            animator.SetTrigger("Hit");
        }
    }

    public void AppearOpp() {
        ItemAppearedOfPlayer(playerNames[1]);
    }

    public void AppearOwn() {
        ItemAppearedOfPlayer(playerNames[0]);
    }

    public void HitOpp() {
        HitOn(playerNames[1]);
    }

    public void HitOwn() {
        HitOn(playerNames[0]);
    }

    public void PlayDamageCommandOnOpp() {
        PlayDamageCommandOn(playerNames[1]);
    }

    public void PlayDamageCommandOnOwn() {
        PlayDamageCommandOn(playerNames[0]);
    }

    public void PlayRechargeCommandOnOpp() {
        ExecuteRechargeOnPlayer(playerNames[1]);
    }

    public void PlayRechargeCommandOnOwn() {
        ExecuteRechargeOnPlayer(playerNames[0]);
    }

    public void PortraitHitHeadOpp() {
        OppHeroWidget.Hit(HitSide.Up);
    }

    public void PortraitHitLeftOpp() {
        OppHeroWidget.Hit(HitSide.Left);
    }

    public void PortraitHitRightOpp() {
        OppHeroWidget.Hit(HitSide.Right);
    }

    /// <summary>
    /// The own portrait's head hit uses HitSide.Down, while the opponent's head hit uses
    /// HitSide.Up.
    /// </summary>
    public void PortraitHitHeadOwn() {
        OwnHeroWidget.Hit(HitSide.Down);
    }

    public void PortraitHitLeftOwn() {
        OwnHeroWidget.Hit(HitSide.Left);
    }

    public void PortraitHitRightOwn() {
        OwnHeroWidget.Hit(HitSide.Right);
    }

}
