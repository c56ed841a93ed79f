// Stand-in for the TalkingData game analytics SDK (not the real SDK): sends nothing anywhere;
// records each call in TalkingDataGA.Calls (e.g. "TDGAVirtualCurrency.OnReward(250,scrap)") and
// writes it to Debug.Log, so a caller can see what the game reported.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public enum AccountType
{
	ANONYMOUS,
	REGISTERED
}

public static class TalkingDataGA
{
	/// <summary>Every call made to the analytics SDK, oldest first.</summary>
	public static readonly List<string> Calls = new List<string>();

	public static void OnStart(string appId, string channelId) => Record("TalkingDataGA.OnStart", appId, channelId);

	/// <summary>A stable id for this machine and user: a hash of the machine and user names.</summary>
	public static string GetDeviceId()
	{
		Record("TalkingDataGA.GetDeviceId");
		using (var sha = SHA256.Create())
		{
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			return Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
		}
	}

	internal static void Record(string method, params object[] args)
	{
		var parts = new string[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			parts[i] = Convert.ToString(args[i], CultureInfo.InvariantCulture);
		}
		string call = method + "(" + string.Join(",", parts) + ")";
		lock (Calls)
		{
			Calls.Add(call);
		}
		Debug.Log("[TalkingData] " + call);
	}
}

public class TDGAAccount
{
	public static TDGAAccount SetAccount(string accountId)
	{
		TalkingDataGA.Record("TDGAAccount.SetAccount", accountId);
		return new TDGAAccount();
	}

	public void SetAccountName(string accountName) => TalkingDataGA.Record("TDGAAccount.SetAccountName", accountName);
	public void SetAccountType(AccountType type) => TalkingDataGA.Record("TDGAAccount.SetAccountType", type);
}

public static class TDGAItem
{
	public static void OnPurchase(string item, int number, double priceInVirtualCurrency) => TalkingDataGA.Record("TDGAItem.OnPurchase", item, number, priceInVirtualCurrency);
	public static void OnUse(string item, int number) => TalkingDataGA.Record("TDGAItem.OnUse", item, number);
}

public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) => TalkingDataGA.Record("TDGAVirtualCurrency.OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
	public static void OnChargeSuccess(string orderId) => TalkingDataGA.Record("TDGAVirtualCurrency.OnChargeSuccess", orderId);
	public static void OnReward(double virtualCurrencyAmount, string reason) => TalkingDataGA.Record("TDGAVirtualCurrency.OnReward", virtualCurrencyAmount, reason);
}
