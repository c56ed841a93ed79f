/*
 * Drives the daily quest panel. Once the quest service has its assigned quests, it fills one
 * QuestWidget per quest in array order, shows the leftover widgets as empty countdown slots and
 * listens to each filled widget's events. A claimed reward hides the header and freezes the
 * shortcut menu until RewardsWidget reports it is done. Any exchange, or an exchange allowance of
 * zero, hides every widget's exchange button.
 */
using UnityEngine;

public class DailyQuestsWidget : MonoBehaviour
{
    public QuestWidget[] QuestWidgets;
    public DescriptionWidget Description;
    public RewardsWidget RewardsWidget;
    public MainMenuHeader Header;
    public ShortcutMenu ShortcutMenu;


    private void Start()
    {
        RewardsWidget.RewardsFinished += OnRewardsFinished;
    }

    private void OnDestroy()
    {
        RewardsWidget.RewardsFinished -= OnRewardsFinished;
    }

    public void Init()
    {
        Singleton<DailyQuestsService>.Instance.AssignedQuests.Once(assignedQuests =>
        {
            // Each widget's index is its array slot. QuestWidget sends it to the server as
            // widget_id and matches replies against it.
            for (var i = 0; i < QuestWidgets.Length; i++)
            {
                QuestWidgets[i].WidgetIndex = i;
            }

            // assignedQuests.Count must not exceed QuestWidgets.Length. Example: with 2 quests and
            // 3 widgets, slots 0 and 1 get quests and handlers, and slot 2 starts a countdown.
            for (var i = 0; i < assignedQuests.Count; i++)
            {
                QuestWidgets[i].Init(assignedQuests[i]);
                QuestWidgets[i].ClaimReward += OnClaimReward;
                QuestWidgets[i].ExchangeQuest += OnQuestExchange;
                QuestWidgets[i].ShowDetails += OnShowDetails;
            }

            for (var i = assignedQuests.Count; i < QuestWidgets.Length; i++)
            {
                QuestWidgets[i].InitEmpty();
            }

            if (Singleton<DailyQuestsService>.Instance.ExchangesLeft <= 0)
                DisableAllExchange();
        });
    }

    private void OnClaimReward()
    {
        RewardsWidget.ShowRewards();
        DisableInteractivity();
    }

    private void OnQuestExchange()
    {
        // One exchange hides the exchange button on all widgets, not only on the one that was
        // used.
        DisableAllExchange();
    }

    private void OnShowDetails(string description) {
        // Tapping the same quest again hides the open text, while a different quest's text
        // replaces it.
        if (Description.IsShown && Description.Description.Equals(description)) {
            Description.Hide();
        } else {
            Description.Show(description);
        }
    }

    private void DisableAllExchange()
    {
        foreach (var questWidget in QuestWidgets)
        {
            questWidget.DisableDelete();
        }
    }

    private void OnRewardsFinished() {
        EnableInteractivity();
    }

    private void EnableInteractivity()
    {
        if (Header != null) {
            Header.Hidden = false;
        }

        if (ShortcutMenu != null) {
            ShortcutMenu.EnableStateChanges();
        }
    }

    private void DisableInteractivity() {
        if (Header != null) {
            Header.Hidden = true;
        }

        if (ShortcutMenu != null) {
            ShortcutMenu.DisableStateChanges();
        }
    }
}
