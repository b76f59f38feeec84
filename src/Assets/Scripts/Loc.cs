/*
 * Loads a tab-separated table of localized strings once and looks up text by id. Each line of the
 * file gives an id, a tab and the text, and GetString loads the table on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class Loc : MonoBehaviour
{
    public static string[] LocStrings;
    public static List<string> StringId;
    public static List<string> StringTxt;

    public static void Init()
    {
        // StringTxt is only set after the file is read, so a failed read leaves it null and the
        // next call tries again.
        if (StringTxt != null) { return; }
        string fileName = "locales/strings.txt";
        string path = Path.Combine(Application.streamingAssetsPath, fileName);
        string text = File.ReadAllText(path, Encoding.UTF8);
        LocStrings = text.Split('\n');
        StringId = new List<string>();
        StringTxt = new List<string>();
        for (int i = 0; i < LocStrings.Length; i++)
        {
            string[] strs = LocStrings[i].Split('\t');
            StringId.Add(strs[0]);
            // A line without a tab gets empty text; literal backslash-n pairs in the file become
            // real line breaks.
            StringTxt.Add(((strs.Length > 1) ? strs[1].Replace("\\n", "\n") : string.Empty));
        }
    }

    public static string GetString(string _id)
    {
        if (StringId == null) { Init(); }
        // Linear search: with duplicate ids the first line wins, and an unknown id yields an empty
        // string.
        int index = StringId.IndexOf(_id);
        return (index == -1) ? string.Empty : StringTxt[index];
    }
}
