/*
 * Enforces a per-round time limit in PvP and Arena games. The game type arrives in a server
 * command; until then it stays Tutorial and Update does nothing. Three flags form a state machine
 * polled every frame: RoundResolver's player-played event sets played, its round-resolved event
 * sets roundStart unless the game ended, and UpdateCounter consumes these flags to stop or restart
 * the timer. When time runs out, an item still being dragged is played; otherwise the round is
 * skipped by sending game.play with itemIndex -100.
 */
using SystemScripts.Items;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayTimeLimiter : MonoBehaviour, ICommandReceiver
{
    /// <summary>
    /// Top round timer in seconds.
    /// </summary>
    public const float ROUND_TIME = 20;
    /// <summary>
    /// Start the counter when this many seconds left to round end.
    /// </summary>
    public const float WARNING_TIME = 5;

    public RoundResolver RoundResolver;
    public BattleBuildWidget BattleBuildWidget;
    public Animator OwnBattleFieldAnimator;
    /// <summary>
    /// Parent of the counter UI. Enabled / disabled depending on the state.
    /// </summary>
    public GameObject Frame;
    public Image EllipseCounter;
    public Text Counter;

    /// <summary>
    /// Set by OnPlayerPlayed and cleared on the next Update by Played.
    /// </summary>
    private bool played;
    
    /// <summary>
    /// Is round time already up and playing the drag item handled?
    /// </summary>
    private bool playHandled;

    /// <summary>
    /// Starts true so the first counted Update begins timing a round.
    /// </summary>
    private bool roundStart;
    
    /// <summary>
    /// Measured in realtimeSinceStartup, which Time.timeScale does not affect.
    /// </summary>
    private float roundStartTime;

    private GameType gameType = GameType.Tutorial;

    void Start()
    {
        played = false;
        roundStart = true;
        roundStartTime = 0;
        Singleton<Server>.Instance.Subscribe(this);
        RoundResolver.OnPlayerPlayed += OnPlayerPlayed;
        RoundResolver.OnRoundResolvedAnims += OnRoundEnd;
    }

    void OnDestroy()
    {
        Singleton<Server>.Instance.Unsubscribe(this);
        RoundResolver.OnPlayerPlayed -= OnPlayerPlayed;
        RoundResolver.OnRoundResolvedAnims -= OnRoundEnd;
    }

    void Update()
    {
        if (gameType != GameType.PvP && gameType != GameType.Arena)
        {
            return;
        }
        UpdateCounter();
    }

    private void UpdateCounter()
    {
        // A play is checked before a new round, so it takes priority when both flags are pending.
        if(played)
        {
            Debug.Log("TIMER: ITEM PLAYED");
            Played();
            return;
        }

        if(roundStart)
        {
            NewRound();
            return;
        }

        if(!playHandled)
        {
            // Seconds left in the round. For example, a round started at 100 and now at 117.3
            // gives 2.7, so the counter shows 3 and the fill is 0.54.
            var t = ROUND_TIME - (Time.realtimeSinceStartup - roundStartTime);
            if(t <= 0)
            {
                // These Animator states are taken to mean that an item is being dragged over the
                // own field.
                if(OwnBattleFieldAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enlarge")
                    || OwnBattleFieldAnimator.GetCurrentAnimatorStateInfo(0).IsName("Glow")
                    || OwnBattleFieldAnimator.GetCurrentAnimatorStateInfo(0).IsName("Shrink")
                    )
                {
                    // Play the drag item.
                    Debug.Log("TIMER: TIME OVER. Playing dragged item.");
                    BattleBuildWidget.OnRoundTimeOver(true);
                }
                else
                {
                    // Skip this round.
                    Debug.Log("TIMER: TIME OVER. Skip round.");

                    // Marks the round handled so the timeout branch does not run again on later
                    // frames.
                    Played();
                    var cmd = new ExtensionCommand("game.play");
                    cmd.Params.Add("itemIndex", -100);
                    Singleton<Server>.Instance.Send(cmd);
                    BattleBuildWidget.OnRoundTimeOver(false);
                }
            }
            else if(t <= WARNING_TIME)
            {
                if(BattleBuildWidget.ItemBeingDragged != null)
                {
                    Frame.gameObject.SetActive(false);
                }
                else
                {
                    Counter.text = Math.Ceiling(t).ToString();
                    EllipseCounter.fillAmount = t / WARNING_TIME;
                    Frame.gameObject.SetActive(true);
                }
            }
        }
    }

    private void Played()
    {
        played = false;
        playHandled = true;
        roundStart = false;
        roundStartTime = 0;
        Frame.gameObject.SetActive(false);
    }

    private void NewRound()
    {
        Debug.Log("TIMER: RESET");
        played = false;
        playHandled = false;
        roundStart = false;
        roundStartTime = Time.realtimeSinceStartup;
        Frame.gameObject.SetActive(false);
    }

    private void OnPlayerPlayed()
    {
        played = true;
        playHandled = false;
    }

    private void OnRoundEnd(IItemData oppItem, bool gameEnded)
    {
        if(!gameEnded)
        {
            roundStart = true;
        }
    }

    public bool Receive(Command command)
    {
        if (command is ExtensionCommand && ((ExtensionCommand)command).Cmd == "game.game_type")
        {
            Singleton<Logger>.Instance.Log(LogTag.PlayTimer, "PlayTimeLimiter: Received game type");
            // Enum.Parse throws if the string matches no GameType name.
            gameType = (GameType)Enum.Parse(typeof(GameType), ((ExtensionCommand)command).Params["gameType"] as string);
            return true;
        }
        return false;
    }
}
