/*
 * Loads localized strings from the JSON resource "Strings" into a dictionary, and tips from the
 * line-split "Tips" resource. Initialize skips loading only when both are already present, and it
 * reads tips only if the strings loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GlobalStringManager
{
    private const string STRING_FILE = "Strings";
    private const string TIPS_FILE = "Tips";

    public static Dictionary<string, string> dict = null;
    public static TipsManager tips = null;

    public GlobalStringManager() {}

    public static bool Initialize()
    {
        if (dict != null && tips != null)
        {
            return true;
        }

        return ReadStrings() && ReadTips();
    }

    private static bool ReadStrings()
    {
        try
        {

            string data = (Resources.Load(STRING_FILE) as TextAsset).text;
            Hashtable buf = NGUIJson.jsonDecode(data) as Hashtable;


            // A failure while copying leaves dict non-null but tips null, so the next Initialize
            // reads both again.
            dict = new Dictionary<string, string>();

            // Hashtable keys are unique, so Add cannot meet a duplicate. A non-string key or value
            // fails its cast, which makes the method return false.
            foreach (string key in buf.Keys)
            {
                dict.Add(key, (string)buf[key]);
            }

        } catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }
        return true;
    }

    private static bool ReadTips()
    {
        try
        {
            string[] lines = (Resources.Load(TIPS_FILE) as TextAsset).text.Trim().Split('\n');
            
            tips = new TipsManager(lines);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }
        return true;
    }
}
