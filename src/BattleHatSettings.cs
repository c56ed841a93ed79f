/*
 * Builds match settings from a "match.join" payload plus the local user's "portrait" and "alias"
 * SmartFox user variables, starting with an empty result history. The key strings must match the
 * payload exactly. Enum.Parse throws on names that are not in the enum, and the int casts throw
 * when a value is missing or boxed as another type.
 */
using Sfs2X;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities;
using System;
using System.Collections.Generic;

public class BattleHatSettings
{
    public GameResult[] GameResults;
    public PlayerInfo OwnInfo;
    public PlayerInfo OppInfo;
    public GameType GameType;
    public int OwnRank;
    public int OppRank;

    public static BattleHatSettings BattleHatSettingsFromData(Dictionary<string, object> data)
    {
        GameType gameType = (GameType)Enum.Parse(typeof(GameType), data["gameType"] as string);

        Character oppPortrait = (Character)Enum.Parse(typeof(Character), data["opponentPortait"] as string);
        string oppAlias = (string)data["opponentAlias"];

        // The local player's own portrait and alias come from their user variables, not from the
        // payload.
        User user = Server.Instance.SmartFox.MySelf;
        UserVariable portraitVar = user.GetVariable("portrait");
        Character portrait = (Character)Enum.Parse(typeof(Character), portraitVar.GetStringValue());
        UserVariable aliasVar = user.GetVariable("alias");
        string alias = aliasVar.GetStringValue();

        int ownRank = (int)data["ownRank"];
        int oppRank = (int)data["oppRank"];

        BattleHatSettings settings = new BattleHatSettings()
        {
            GameResults = new GameResult[0],
            GameType = gameType,
            OwnInfo = new PlayerInfo() { Alias = alias, Portrait = portrait },
            OppInfo = new PlayerInfo() { Alias = oppAlias, Portrait = oppPortrait },
            OwnRank = ownRank,
            OppRank = oppRank
        };

        return settings;
    }
}
