/*
 * Wraps a SmartFox client connection and turns what it receives into Command objects for
 * subscribed ICommandReceiver objects. Connect registers ProcessEvent for a fixed set of events,
 * and each event becomes a Command in a shared queue. PushCommands then offers every queued
 * command to every receiver. A command stays queued until a receiver reports it handled or it is
 * older than 30 seconds, so a receiver that subscribes later can still get it on the next
 * FixedUpdate. Send routes ExtensionCommand objects to the server and InternalCommand objects into
 * the same local queue.
 */
using System;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Bitswarm;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Exceptions;
using Sfs2X.Util;
using Sfs2X.Logging;

using UnityEngine;

public class Server : Singleton<Server>
{
    private SmartFox smartFox;

    private List<ICommandReceiver> receivers;
    /// <summary>
    /// Pending commands that no receiver has handled yet; ProcessEvent and Send add to it, and only
    /// PushCommands removes from it.
    /// </summary>
    private List<Command> commands;

    /// <summary>
    /// Set by Subscribe so that the next FixedUpdate replays the pending queue, which now includes
    /// the new receiver.
    /// </summary>
    private bool newReceiver = false;

    public Server()
    {
        receivers = new List<ICommandReceiver>();
        commands = new List<Command>();
    }

    public SmartFox SmartFox
    {
        get
        {
            return smartFox;
        }
    }
    
    public void FixedUpdate()
    {
        if (smartFox != null)
        {
            // Dispatches the client's queued events to ProcessEvent here, on Unity's fixed
            // timestep.
            smartFox.ProcessEvents();
        }

        if (newReceiver)
        {
            PushCommands();
            newReceiver = false;
        }

    }

    public void OnApplicationQuit()
    {
        if (smartFox != null)
        {
            smartFox.RemoveAllEventListeners();
            smartFox.Disconnect();
            smartFox = null;
        }
    }

    public void Subscribe(ICommandReceiver receiver)
    {

        receivers.Add(receiver);
        newReceiver = true;
    }

    public void Unsubscribe(ICommandReceiver receiver)
    {
        receivers.Remove(receiver);
    }

    public void Send(Command cmd)
    {
        if (cmd is ExtensionCommand)
        {
            smartFox.Send((cmd as ExtensionCommand).ToExtensionRequest());
        }

        if (cmd is InternalCommand)
        {
            commands.Add(cmd as InternalCommand);
            // The command is pushed at once; if no receiver handles it, it waits in the queue for
            // later pushes or the timeout.
            PushCommands();
        }
    }

    private void PushCommands()
    {
        // Walks backward so that RemoveAt(i) only shifts entries that were already visited.
        for (int i = commands.Count - 1; i >= 0; --i)
        {
            Command command = commands[i];
            bool handled = false;

            // Backward iteration keeps the remaining indices valid if a receiver removes itself
            // inside Receive.
            for (int j = receivers.Count - 1; j >= 0; --j)
            {
                ICommandReceiver receiver = receivers[j];
                // Receive is evaluated before the ||, so every receiver sees the command even
                // after an earlier one has handled it.
                handled = receiver.Receive(command) || handled;
            }


            //Remove commands older than 30 seconds
            if (Time.time - command.Creation > 30)
            {
                // The timeout is checked only when PushCommands runs: a command created at time 10
                // is dropped on the first push after Time.time passes 40, whether or not anyone
                // handled it.
                Logger.Instance.Log(LogTag.Server, "Command timed out : " + command.ToString());
                handled = true;
            }

            if (handled)
            {
                Logger.Instance.Log(LogTag.Server, "Removing command L " + command.ToString());
                commands.RemoveAt(i);
            }
        }

    }

    private void ProcessEvent(BaseEvent evt)
    {
        string eventType = evt.Type;

        // Copies the event parameters into a new dictionary, so the Command holds its own map.
        Dictionary<string, object> args = new Dictionary<string, object>();
        foreach (string key in evt.Params.Keys)
        {
            args.Add(key, evt.Params[key]);
        }

        // Extension responses become ExtensionCommand objects, and every other listed event
        // becomes a plain Command named by its event type.
        if (eventType == SFSEvent.EXTENSION_RESPONSE)
        {
            commands.Add(new ExtensionCommand(args));
        }
        else
        {
            commands.Add(new Command(eventType, args));
        }

        PushCommands();
    }

    public void Connect(string server, int port)
    {
        if (smartFox != null)
        {
            // Only one client exists at a time, so Disconnect must run before a new Connect.
            Logger.Instance.Log(LogTag.ConnectionHandler, String.Format("Server SMF Connect() called, not connecting as already smartfox object exists!!!!"));
            return;
        }
        
        smartFox = new SmartFox(false);

        // Only these event types reach ProcessEvent; the client does not queue any others as
        // commands.
        string[] events = new string[] { 
            SFSEvent.CONNECTION,
            SFSEvent.CONNECTION_LOST,
            SFSEvent.CONFIG_LOAD_SUCCESS,
            SFSEvent.CONFIG_LOAD_FAILURE,
            SFSEvent.LOGIN,
            SFSEvent.LOGIN_ERROR,
            SFSEvent.LOGOUT,
            SFSEvent.CONNECTION_RESUME,
            SFSEvent.CONNECTION_RETRY,
            SFSEvent.USER_EXIT_ROOM,
            SFSEvent.USER_ENTER_ROOM,
            SFSEvent.EXTENSION_RESPONSE,
            SFSEvent.USER_VARIABLES_UPDATE,
            SFSEvent.PING_PONG
        };

        foreach (string eventType in events)
        {
            smartFox.AddEventListener(eventType, ProcessEvent);
        }

        // Turns off the BlueBox HTTP tunnelling fallback, so only the direct socket connection is
        // tried.
        smartFox.UseBlueBox = false;
        smartFox.Connect(server, port);

        Logger.Instance.Log(LogTag.ConnectionHandler, String.Format("Server SMF Connect() called server:{0} port:{1}", server, port));
    }

    public void Disconnect()
    {
        if (smartFox != null)
        {
            Logger.Instance.Log(LogTag.ConnectionHandler, "Server SMF Disconnect()");
            // Listeners are removed before disconnecting, so the resulting disconnection event is
            // not queued as a command. Setting the field to null lets Connect create a new client.
            smartFox.RemoveAllEventListeners();
            smartFox.Disconnect();
            smartFox = null;
        }
    }

    public void Login(string username, string alias, bool isGameCenter)
    {
        ISFSObject loginObj = new SFSObject();
        loginObj.PutUtfString("alias", alias);
        loginObj.PutBool("isGameCenter", isGameCenter);
        
        // Needs the client created by Connect. Logs into the ScavengerArena zone with an empty
        // password and passes the alias and the Game Center flag as login parameters.
        smartFox.Send(new LoginRequest(username, String.Empty, "ScavengerArena", loginObj));

        // Analytics records the login when the request is sent, before any LOGIN or LOGIN_ERROR
        // event arrives.
        if (isGameCenter)
            Singleton<AnalyticsService>.Instance.UserLogIn(username, alias, "GameCenter");
        else
            Singleton<AnalyticsService>.Instance.UserLogIn(username, alias, "other");
    }
}
