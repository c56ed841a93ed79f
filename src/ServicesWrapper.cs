/*
 * Unity component that forwards engine lifecycle calls to the connection and service singletons.
 * In MainScene, Awake seeds ConnectionHandler's server options from the inspector fields, and it
 * reads each service's Instance once. FixedUpdate advances ConnectionHandler and then Server on
 * every fixed step. Pause, level-load and quit notifications are passed on to them.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Bitswarm;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Exceptions;
using Sfs2X.Util;
using Sfs2X.Logging;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.SceneManagement;
using ConnectionHandling;


public class ServicesWrapper : MonoBehaviour
{
    public string ServerIP;
    public int ServerPort;

    public string Username;
    public string Alias;
    public bool Autoconnect;

    void Awake()
    {
        Logger.Instance.Log("Awake service wrapper id = " + GetInstanceID());

        // Server options come from this component only when the active scene is MainScene.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene")
        {
            InitConnectionHandlerOpts();
        }

        // These locals are never used. The reads matter only for what first access to each
        // Instance does, such as the lazy construction in Singleton.
        ItemsService items = ItemsService.Instance;
        EconomyService economy = EconomyService.Instance;
        AnalyticsService analytics = AnalyticsService.Instance;
        ProvingGroundsService PGService = ProvingGroundsService.Instance;
        RankService rankService = RankService.Instance;
        PortraitsService portraits = PortraitsService.Instance;
        TipsService tips = TipsService.Instance;
        BattleCommandsParser instanceBattleCommandParser = BattleCommandsParser.Instance;
		DailyQuestsService quests = DailyQuestsService.Instance;
    }

    private void InitConnectionHandlerOpts()
    {
        ConnectionHandler conHandler = ConnectionHandler.Instance;

        // If ConnectionHandler's servers don't exist, we need to create them
        if (conHandler.ServerOpts == null)
        {
            // Options that are already set are kept, so the inspector values apply only while none
            // exist.
            conHandler.ServerOpts = new ServerOpts() { ServerIP = ServerIP, ServerPort = ServerPort };
        }
    }

   

    void Start()
    {
    }

    void FixedUpdate()
    {
        // ConnectionHandler advances before Server processes events and replays queued commands.
        ConnectionHandler.Instance.FixedUpdate();
        Server.Instance.FixedUpdate();
    }
    void OnLevelWasLoaded(int level)
    {
        ConnectionHandler.Instance.OnLevelWasLoaded(Application.loadedLevelName);
    }
    void OnApplicationPause(bool pauseStatus)
    {
        ConnectionHandler.Instance.OnApplicationPause(pauseStatus);
        Logger.Instance.Log("OnApplicationPause is paused = " + pauseStatus);
    }
    void OnApplicationQuit()
    {
        // Outside the editor, the connection is not closed here.
        if (Application.isEditor)
        {
            Server.Instance.OnApplicationQuit();
        }
    }
}
