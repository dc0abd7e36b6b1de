/*
 * Loads the Language text resource once in the static constructor and maps the first JSON node's
 * key and value pairs. GetTips falls back to a formatted message containing the key.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class Language
{
    static Dictionary<string, string> dic;
    static Language()
    {
        string jsonStr = Resources.Load<TextAsset>("Language").text;
        JSONNode json = JSONNode.Parse(jsonStr);
        dic = new Dictionary<string, string>();
        foreach (var item in json[0])
        {
            // Dictionary.Add throws on a repeated key, which fails the type's initialization.
            dic.Add(item.Key, item.Value.Value);
        }
    }
    public static string GetTips(string key)
    {
        string str;
        if (key == null || !dic.TryGetValue(key, out str))
        {
            str = string.Format("没有 {0}", key);
        }
        return str;
    }
}
