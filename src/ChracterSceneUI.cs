/*
 * Shows the player's portrait on CharacterButton and keeps it in step with the server's "portrait"
 * user variable. The shown character is read back from the button's sprite name and set by loading
 * a sprite of the same name, so sprite asset names and Character member names must match. Start
 * tries the current server user at once; if that fails, it tries again each time the connection
 * comes online. Each USER_VARIABLES_UPDATE command also reloads it.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Variables;

public class ChracterSceneUI : MonoBehaviour, ICommandReceiver {

	#region Fields / Properties

    public Button CharacterButton;

    public Character SelectedCharacter
    {
        get
        {
            // Enum.Parse throws unless the sprite name is exactly a Character member name.
            var spriteName = CharacterButton.GetComponent<Image>().sprite.name;
            return (Character)System.Enum.Parse(typeof(Character), spriteName);
        }
        set
        {
            // A member named X loads "CHARACTERS_psd/X", and SetNativeSize then resizes the button
            // to that sprite.
            var sprite = Resources.Load<Sprite>("CHARACTERS_psd/" + value.ToString());
            var image = CharacterButton.GetComponent<Image> ();
            image.sprite = sprite;
            image.SetNativeSize ();
        }
    }

	#endregion

	// Use this for initialization
	void Start()
	{
        // SetCharacter returns false when there is no SmartFox client, no current user or no
        // "portrait" variable, and only then is the online handler attached.
        if (!SetCharacter())
        {
            Singleton<ConnectionHandling.ConnectionHandler>.Instance.OnlineStatusChanged += OnOnlineStatusChanged;
        }

        Singleton<Server>.Instance.Subscribe(this);
    }

    void OnOnlineStatusChanged(bool isOnline)
    {
        if (isOnline)
        {
            SetCharacter();
        }
    }

    void OnDestroy()
    {
        Singleton<ConnectionHandling.ConnectionHandler>.Instance.OnlineStatusChanged -= OnOnlineStatusChanged;
        Singleton<Server>.Instance.Unsubscribe(this);
    }

    public bool Receive(Command command)
    {
        // Any user-variable update causes a reload, not only portrait changes.
        if (command.Type == Sfs2X.Core.SFSEvent.USER_VARIABLES_UPDATE)
        {
            SetCharacter();
            return true;
        }

        return false;
    }

    public void OpenCharacterSelectionScreen()
    {
        SceneLoader.LoadScene("CharacterScene");
        FindObjectOfType<MainSceneSounds>().PlayEnterCharacterScreen();
    }

    #region Character selection

    public void OnCharacterSelect(Button button)
    {
        // The clicked button's GameObject name must equal a Character member name; the sprite
        // changes before the server is asked to store it.
        var spriteName = button.name;
        var character = (Character)System.Enum.Parse(typeof(Character), spriteName);
        SelectedCharacter = character;

        var command = new ExtensionCommand("portraits.change_portrait");
        command.Params.Add("portrait", System.Enum.GetName(typeof(Character), SelectedCharacter));
        Singleton<Server>.Instance.Send(command);
    }

    bool SetCharacter()
    {
        if (Singleton<Server>.Instance.SmartFox != null)
        {
            var user = Singleton<Server>.Instance.SmartFox.MySelf;
            if (user != null)
            {

                var portraitVariable = user.GetVariable("portrait");

                if (portraitVariable != null)
                {
                    var spriteName = portraitVariable.GetStringValue();
                    var character = (Character)System.Enum.Parse(typeof(Character), spriteName);
                    SelectedCharacter = character;

                    return true;
                }
            }
        }

        return false;
    }

#endregion

}
