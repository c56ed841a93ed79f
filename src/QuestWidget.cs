/*
 * Defines a daily quest read from an SFS object and the widget that shows one quest slot. Each
 * widget subscribes to server commands and reacts only to replies for its own quest ID or
 * WidgetIndex. Exchange replies replace its quest, and progress and completion replies update the
 * bar. Claim replies hand the slot's next quest to DailyQuestsService, or leave the slot empty
 * with a countdown to the service's next update time. Events report claims, exchanges and detail
 * taps to the owning panel.
 */
using System;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class QuestData
{
    public string ID;
    public int questId;
    public string description;
    public string title;
    public int scrap;
    public int progress;
    public int progressGoal;
    public bool isComplete;
    public bool isAggregate;
    public bool isStarter;

    public QuestData(ISFSObject obj) {
        ID = obj.GetUtfString("_id");
        questId = obj.GetInt("questId");
        description = obj.GetUtfString("description");
        title = obj.GetUtfString("title");
        progressGoal = obj.GetInt("progressGoal");
        scrap = obj.GetInt("scrap");
        isComplete = obj.GetBool("isComplete");
        // Only quests sent with a progress key count as aggregate and show a bar, while the others
        // keep progress at 0.
        if (obj.ContainsKey("progress")) {
            progress = obj.GetInt("progress");
            isAggregate = true;
        }
        isStarter = obj.GetBool("isStarter");
    }
}

public class QuestWidget : MonoBehaviour, ICommandReceiver
{
    public Text Description;
    public Text Title;
    public Text Reward;
    public ProgressWidget Progress;
    public Button Delete;
    public Button RewardButton;
    public Text Countdown;
    public GameObject Background;
    public GameObject EmptyBackground;


    public QuestData QuestData { get; set; }
    public int WidgetIndex { get; set; }
    /// <summary>
    /// isComplete decides whether OnRewardClick claims the reward or shows the details.
    /// </summary>
    private bool isComplete;
    private bool isEmpty;
    private long nextUpdateTime;
    /// <summary>
    /// targetTime is the Time.time second at which the empty slot's countdown reaches zero.
    /// lastTimeRemaining keeps the text from being rebuilt on frames where the whole second hasn't
    /// changed.
    /// </summary>
    private int targetTime;
    private int lastTimeRemaining;
    public event Action ClaimReward;
    public event Action ExchangeQuest;
    public event Action<string> ShowDetails;
    /// <summary>
    /// The last progress popup shown, which hideProgressDialog closes when the matching reply
    /// arrives.
    /// </summary>
    private PopupWithProgress popup;


    private void Start()
    {
        Singleton<Server>.Instance.Subscribe(this);
    }

    private void Update()
    {
        if (isEmpty)
        {
            // Convert.ToInt32 rounds Time.time to the nearest second. Example: 5400 s left gives
            // hours 1, minutes (5400 − 3600) / 60 = 30 and seconds 0, shown as 01:30:00.
            var time = targetTime - Convert.ToInt32(Time.time);
            if (time != lastTimeRemaining)
            {
                var hours = time / 3600;
                var minutes = (time - hours * 3600) / 60;
                var seconds = time % 60;
                Countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
            }
            lastTimeRemaining = time;
        }
    }

    private void OnDestroy()
    {
        Singleton<Server>.Instance.Unsubscribe(this);
    }

    public void OnDeleteClick()
    {
        PopupShower
            .CreatePopup()
            .SetTitle(Localization.Translate("Quest Exchange"))
            .SetMessage(Localization.Translate("Are you sure you want to exchange your quest for another one? You can only do it once a day."))
            .SetMode(ButtonsMode.TwoButtons)
            .Show(ok => { if (ok) exchangeQuest(); });
    }

    private void exchangeQuest()
    {
        showProgressDialog("Exchanging quest...");

        ExtensionCommand exchangeQuestCommand = new ExtensionCommand("daily_quest.exchange_quest");
        // widget_id tells the reply which slot asked, since every widget receives that reply.
        exchangeQuestCommand.Params.Add("widget_id", WidgetIndex);
        exchangeQuestCommand.Params.Add("id", QuestData.ID);
        Singleton<Server>.Instance.Send(exchangeQuestCommand);
        Singleton<Logger>.Instance.Log(LogTag.DailyQuests, "Send DailyQuestsExchangeQuest WidgetId = " + WidgetIndex);
    }

    public bool Receive(Command command)
    {
        ExtensionCommand cmd = command as ExtensionCommand;
        if (cmd != null)
        {
            if (cmd.Cmd == "daily_quest.exchange_quest") {
                Singleton<Logger>.Instance.Log(LogTag.DailyQuests, "Received DailyQuestsRequestNewQuest WidgetId = " + WidgetIndex);
                // Every widget gets this reply, and only the one whose index matches takes it and
                // returns true.
                int widgetId = Convert.ToInt32(cmd.Params["widget_id"]);
                Singleton<Logger>.Instance.Log(LogTag.DailyQuests, "from widgetId = " + widgetId);
                if (widgetId == WidgetIndex) {
                    hideProgressDialog();
                    QuestData questData = new QuestData((ISFSObject) cmd.Params["quest"]);
                    Init(questData);
                    // Raised after the new quest is in place, and the panel then hides all
                    // exchange buttons.
                    RaiseExchangeQuest();
                    return true;
                }
            }
            // Progress and completion of this widget's quest are shown as they arrive; the service
            // takes the command as well.
            if (cmd.Cmd == "daily_quest.update_progress" && QuestData != null && QuestData.ID.Equals((string)cmd.Params["id"]))
                Progress.Current = (int)cmd.Params["progress"];
            if (cmd.Cmd == "daily_quest.complete_quest" && QuestData != null && QuestData.ID.Equals((string)cmd.Params["id"]))
                SetComplete(true);
            if (cmd.Cmd == "daily_quest.claim_reward")
            {
                // An empty slot has no quest, so it can't match a claim.
                if (QuestData == null)
                    return false;
                string id = (string)cmd.Params["id"];
                if (QuestData.ID.Equals(id)) {
                    hideProgressDialog();
                    // The panel's reward screen is triggered before the service is updated and the
                    // slot is refilled.
                    RaiseClaimReward();
                    // DeleteQuest returns the slot the claimed quest held, and the reply's next
                    // quest, if any, is added back under that same slot. Without a next quest, the
                    // slot turns into a countdown.
                    int widgetId = Singleton<DailyQuestsService>.Instance.DeleteQuest(QuestData.ID);
                    if (cmd.Params.ContainsKey("quest")) {
                        QuestData nextQuestData = new QuestData((ISFSObject)cmd.Params["quest"]);
                        Singleton<DailyQuestsService>.Instance.AddQuest(widgetId, nextQuestData);
                        Init(nextQuestData);
                    } else {
                        InitEmpty();    
                    }
                    return true;
                }
            }
        }
        return false;
    }

    public void Init(QuestData questData) {
        Singleton<Logger>.Instance.Log(LogTag.DailyQuests, "Init WidgetId = " + WidgetIndex);
        isEmpty = false;
        Background.SetActive(true);
        EmptyBackground.SetActive(false);
        QuestData = questData;
        Title.text = Localization.Translate(questData.title);
        Reward.text = string.Format("{0:n0}", questData.scrap);
        // Aggregate quests show the bar with their goal and progress, while others hide it unless
        // SetComplete shows it below.
        if (questData.isAggregate) {
            Progress.gameObject.SetActive(true);
            Progress.Goal = questData.progressGoal;
            Progress.Current = questData.progress;
        }
        else {
            Progress.gameObject.SetActive(false);
        }
        // Starter quests can't be exchanged. Others get the button back, since an earlier quest in
        // this slot may have hidden it.
        if (questData.isStarter) {
            DisableDelete();
        } else {
            Delete.gameObject.SetActive(true);
        }
        // Runs last so that a completed quest hides the exchange button even if the lines above
        // showed it.
        SetComplete(questData.isComplete);
    }

    private void RaiseClaimReward()
    {
        if (ClaimReward != null) {
            ClaimReward();
        }
    }

    private void RaiseExchangeQuest()
    {
        if (ExchangeQuest != null) {
            ExchangeQuest();
        }
    }

    public void InitEmpty()
    {
        Singleton<Logger>.Instance.Log(LogTag.DailyQuests, "InitEmpty WidgetId = " + WidgetIndex);
        Background.SetActive(false);
        EmptyBackground.SetActive(true);
        StartTimer(Singleton<DailyQuestsService>.Instance.NextUpdateTime);
        SetComplete(false);
        // Cleared last, and with QuestData null, claim and progress replies no longer match this
        // slot.
        QuestData = null;
    }

    private void StartTimer(long nextUpdateTime)
    {
        isEmpty = true;
        this.nextUpdateTime = nextUpdateTime;
        DateTime utcNow = DateTime.UtcNow;
        // now is in Unix-epoch milliseconds, to compare with the service's next update time.
        long now = Convert.ToInt64(utcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
        // Example: 5,400,000 ms ahead gives 5400 s, so targetTime becomes the current Time.time
        // plus 5400.
        int timeLeft = Convert.ToInt32(nextUpdateTime - now) / 1000;
        targetTime = Convert.ToInt32(Time.time + timeLeft);
    }

    public void DisableDelete()
    {
        Delete.gameObject.SetActive(false);
    }

    public void SetComplete(bool isComplete)
    {
        this.isComplete = isComplete;
        // A completed quest always shows the bar filled to Goal, even a non-aggregate one, and can
        // no longer be exchanged.
        if (isComplete) {
            Progress.gameObject.SetActive(true);
            Progress.Current = Progress.Goal;
            DisableDelete();
        }
    }

    public void OnRewardClick() {
        // A complete quest sends the claim and waits for the claim_reward reply. An unfinished one
        // shows its description with progressGoal filled into {0}.
        if (isComplete) {
            showProgressDialog(Localization.Translate("Claiming your reward..."));
            var cmd = new ExtensionCommand("daily_quest.claim_reward");
            cmd.Params["id"] = QuestData.ID;
            Singleton<Server>.Instance.Send(cmd);
        } else {
            if (ShowDetails != null) {
                string message = string.Format(Localization.Translate(QuestData.description), QuestData.progressGoal);
                ShowDetails(message);
            }
        }
    }

    private void showProgressDialog(string message)
    {
        popup = PopupShower
            .CreateProgressPopup()
            .SetMessage(message)
            .Show();
    }

    private void hideProgressDialog()
    {
        if (popup != null)
        {
            popup.Hide();
        }
    }
}
