/*
 * Hands out ids that keep counting across runs through PlayerPrefs, and random eight-character
 * strings of uppercase letters and digits.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = System.Random;

public class SA_IdFactory
{
    #region Properties

    const string PP_ID_KEY = "SA_IdFactory_Key";

    public static int NextId
    {
        get
        {
            // The first read ever returns 1. After that, each read returns the stored value plus 1
            // and saves it, so a stored 7 yields 8.
            int id = 1;
            if (PlayerPrefs.HasKey(PP_ID_KEY))
            {
                id = PlayerPrefs.GetInt(PP_ID_KEY);
                id++;
            }
            PlayerPrefs.SetInt(PP_ID_KEY, id);
            return id;
        }
    }

    // One generator for every read, so two reads in quick succession do not share a seed.
    static readonly Random random = new Random();

    public static string RandomString
    {
        get
        {
            string glyphs = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

            return new string(Enumerable.Repeat(glyphs, 8).Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }

    #endregion
}
