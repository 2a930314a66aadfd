/*
 * A lazily created singleton that maps message keys to text from an XML resource, loading English
 * on first use. LoadLanguage replaces the whole table with the item elements under the first
 * messages node and flattens each text to one line. Msg looks up a key and falls back to the key
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class MsgUtils
{
    private Dictionary<string, string> dict = new Dictionary<string, string>();

    private MsgUtils()
    {
        LoadLanguage(Language.english);
    }

    private static MsgUtils INSTANCE = null;

    public static MsgUtils I
    {
        get
        {
            if (INSTANCE == null)
            {
                INSTANCE = new MsgUtils();
            }
            return INSTANCE;
        }
    }

    public void LoadLanguage(Language lang)
    {
        LoadLanguage(lang.ToString());
    }

    public void LoadLanguage(string lang)
    {
        dict.Clear();
        // If no resource exists at Text/<lang>, txt is null and reading its text throws.
        TextAsset txt = Resources.Load("Text/" + lang, typeof(TextAsset)) as TextAsset;
        XMLParser parser = new XMLParser();
        XMLNode xml = parser.Parse(txt.text);
        int cnt = xml.GetNodeList("messages>0>item").Count;
        Regex tabRegex = new Regex(@"\t");
        Regex crlfRegex = new Regex(@"\r\n");
        Regex lfRegex = new Regex(@"\n");
        Regex spaceRunRegex = new Regex(@"  +");
        // Tabs and line breaks become spaces, runs of spaces collapse to one, and the ends are
        // trimmed. For example, "Hello\r\n\tworld " becomes "Hello world".
        for (int i = 0; i < cnt; ++i)
        {
            string key = xml.GetValue("messages>0>item>" + i + ">@key");
            string value = (string)xml.GetNode("messages>0>item>" + i)["_text"];
            value = tabRegex.Replace(value, " ");
            value = crlfRegex.Replace(value, " ");
            value = lfRegex.Replace(value, " ");
            value = spaceRunRegex.Replace(value, " ");
            value = value.Trim();
            // A repeated key makes Dictionary.Add throw, leaving the table holding only the items
            // loaded before it.
            dict.Add(key, value);
        }
    }

    public string Msg(string key)
    {
        string msg = string.Empty;
        bool isOk = dict.TryGetValue(key, out msg);
        // An unknown key comes back unchanged, so missing translations show the key instead.
        return isOk ? msg : key;
    }

    public enum Language
    {
        english,
        german
    }
}
