/*
 * Shows the portrait of the next proving-grounds encounter and loads that scene on request. Before
 * picking the portrait, it waits first for the service's encounter info and then for the
 * passed-encounter count.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class Play1 : MonoBehaviour
{
    public Image NextEncounterPortrait;

    private MainSceneSounds sounds;

    private void Start()
    {
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Play1 Start");
        // The nesting keeps GetEncounterAt from running before the encounter info has arrived.
        Singleton<ProvingGroundsService>.Instance.EncountersInfo.Once(_ =>
        {
            Singleton<Logger>.Instance.Log(LogTag.PlayScene, "EncountersInfo.Once");
            Singleton<ProvingGroundsService>.Instance.EncountersPassed.Once(progress =>
            {
                Singleton<Logger>.Instance.Log(LogTag.PlayScene, "EncountersPassed.Once progress = " + progress);
                SetEncounterPortrait(progress);
            });
        });
        sounds = FindObjectOfType<MainSceneSounds>();
    }

    private void OnDestroy()
    {
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "OnDestroy");
    }

    private void SetEncounterPortrait(int progress)
    {
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "SetEncounterPortrait progress = " + progress);
        // Progress is used directly as the index of the next encounter, e.g. progress 3 shows
        // encounter 3. At 8 or more the portrait is hidden and nothing is loaded.
        if (progress >= 8)
        {
            NextEncounterPortrait.gameObject.SetActive(false);
            return;
        }
        var portrait = Singleton<ProvingGroundsService>.Instance.GetEncounterAt(progress).portrait;
        // The sprite must exist under Resources/CHARACTERS_psd with the encounter's portrait name.
        NextEncounterPortrait.sprite = Resources.Load<Sprite>("CHARACTERS_psd/" + portrait);
        NextEncounterPortrait.SetNativeSize();
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "SetEncounterPortrait portrait = " + portrait);
    }

    public void GoToProvingGrounds()
    {
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "GoToProvingGrounds");
        SceneLoader.LoadScene("ProvingGroundsScene");
    }
}
