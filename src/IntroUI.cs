/*
 * Drives the intro screen: ambience, the mute toggle, the greeting plate and the disconnected
 * banner. Each time the player comes online it sends the client version to the server. Receive
 * handles the "version" reply, and a failed check blocks the shortcut menu and points to the
 * store. If the player is offline at start, it either shows the login panel or reconnects with the
 * saved player options. Tapping the springboard shows the user ID and, except on Android, offers
 * game-center login.
 */
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroUI : MonoBehaviour, ICommandReceiver {

    public MainMenuHeader Header;
    public Text PlayerName;
    public ShortcutMenu ShorcutMenu;
    public GameObject GameCenterLogin;
    public GameObject Disconnected;

    void Start () {

        FindObjectOfType<MainSceneSounds>().PlayAmbienceLoop();

        var muteToggle = transform.Find ("Screen/mute").GetComponent<Toggle>();

        // The toggle starts from Sounds.mute; changes are saved to PlayerPrefs "mute" as 1 or 0
        // and applied at once.
        muteToggle.isOn = Sounds.mute;

        muteToggle.onValueChanged.AddListener((bool b) =>
        {
            PlayerPrefs.SetInt("mute", b ? 1 : 0);
            Sounds.mute = b;
        });

        Singleton<Logger>.Instance.Log ("IntroUI Start");
        Singleton<ConnectionHandling.ConnectionHandler>.Instance.OnlineStatusChanged += OnOnlineStatusChanged;
        // Called directly so the plate, banner and version check match the current status even if
        // no change event follows.
        OnOnlineStatusChanged (Singleton<ConnectionHandling.ConnectionHandler>.Instance.IsOnline);
        this.Header.Hidden = true;
        var playerOpts = Singleton<ConnectionHandling.ConnectionHandler>.Instance.GetPlayerOptsFromPlayerPrefs();
		if (!Singleton<ConnectionHandling.ConnectionHandler>.Instance.IsOnline) 
        {
			// No saved options shows the login panel; otherwise the saved IsGameCenter choice is
			// reused.
			if (playerOpts == null) {
				this.GameCenterLogin.SetActive (true);
			} else {
				Singleton<ConnectionHandling.ConnectionHandler>.Instance.EnableWithGameCenter (playerOpts.IsGameCenter);
			}
		}

        Singleton<Server> .Instance.Subscribe (this);
    }

    void OnDestroy () {
        Singleton<Logger>.Instance.Log ("IntroUI OnDestroy");
        Singleton<ConnectionHandling.ConnectionHandler>.Instance.OnlineStatusChanged -= OnOnlineStatusChanged;
        Singleton<Server> .Instance.Unsubscribe (this);
    }

    public void GoToTutorial()
    {
        PopupShower.CreatePopup()
            .SetTitle(Localization.Translate("tutorial"))
            .SetMessage(Localization.Translate("Do you want to play the tutorial?"))
            .SetMode(ButtonsMode.TwoButtons)
            .Show((yes) => 
            {
                if (yes) 
                {
                    SceneLoader.LoadScene("MovieScene");
                }
            });
    }

    private void OnOnlineStatusChanged (bool isOnline) {
        Singleton<Logger>.Instance.Log ("IntroUI ChangeOnlineStatus isOnline = " + isOnline);
        UpdateUserNamePlate (isOnline);
        this.Disconnected.gameObject.SetActive (!isOnline);
        if (isOnline)
        {
            // s_VersionString is static, so it is loaded once per run and shared by later IntroUI
            // instances.
            if (s_VersionString == null)
            {
                LoadVersion();
            }

            ExtensionCommand command = new ExtensionCommand("version");
            command.Params["version"] = s_VersionString;
            Singleton<Server>.Instance.Send(command);
        }
    }

    private void UpdateUserNamePlate (bool isOnline) {
        if (isOnline) {
            // Reads PlayerOpts.Alias, so PlayerOpts must be set whenever the handler reports
            // online.
            var playerName = Singleton<ConnectionHandling.ConnectionHandler>.Instance.PlayerOpts.Alias;
            PlayerName.text = string.Format("Hello, {0}",playerName);
        }
        else {
            PlayerName.text = "offline";
        }
    }

	private void SetButtonActive(GameObject button, bool isActive)
	{
		button.GetComponent<Button>().interactable = isActive;
	}

    private void LoadVersion()
    {
        s_VersionString = "10";
    }

    public void TappedOnSpringboard()
    {
        var connectionHandler = Singleton<ConnectionHandling.ConnectionHandler>.Instance;
        var playerOpts = connectionHandler.PlayerOpts;

        if (playerOpts == null) 
        {
            return;
        }

        PopupShower.CreatePopup()
            .SetTitle("user")
            .SetMessage("userID:"+ playerOpts.Username)
            .SetMode(ButtonsMode.CloseButton)
            .Show(null);

        // On Android only the user-ID popup appears.
        if (Application.platform == RuntimePlatform.Android)
        {
            return;
        }

        if (playerOpts.IsGameCenter)
        {
            PopupShower.CreatePopup()
                .SetTitle("game center")
                .SetMessage(Localization.Translate("You are already logged with game center."))
                .SetMode(ButtonsMode.CloseButton)
                .Show(null);
        }
        else
        {
            PopupShower.CreatePopup()
                .SetTitle("game center")
                .SetMessage(Localization.Translate("do you want to log with GameCenter?"))
                .SetMode(ButtonsMode.TwoButtons)
                .Show((yes) => 
                {
                    if (yes) 
                    {
                        // Accepting only pushes a login event to the connection handler.
                        connectionHandler.PushGCLoginEvent();
                    }

                });
        }
    }

    public bool Receive(Command command)
    {
        var extCommand = command as ExtensionCommand;

        if (extCommand == null)
            return false;

        if (extCommand.Cmd == "version")
        {
            // The reply is expected to carry a boolean "versionCheck"; false means the client must
            // update.
            var versionCheck = (bool)extCommand.Params["versionCheck"];

            if (!versionCheck)
            { 
                // Shortcut-menu state changes are disabled, and closing the popup opens the store
                // page.
                ShorcutMenu.DisableStateChanges();

                PopupShower.CreatePopup()
                    .SetTitle("old version")
                    .SetMessage("your client needs to be updated to latest version")
                    .SetMode(ButtonsMode.CloseButton)
                    .Show((_) => 
                    { 
                        Application.OpenURL("https://itunes.apple.com/bg/app/scavengers-duels-pvp-arena/id000000000");
                    });
            }

            // Every "version" reply counts as handled, whether or not the check passed.
            return true;
        }

        return false;
    }

    static string s_VersionString = null;
}
