/*
 * Loads a JSON table of localized strings from Resources and returns the entry for a text id in
 * the device's system language. loaddata fills the shared list once; GetText then scans it on
 * every call, so loaddata must run before any lookup. LanguageData is the row shape the JSON is
 * mapped onto.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class Localization : Singleton<Localization> {
    public const string jsonpath = "data/language";

    private List<LanguageData> languageList;
    /// <summary>
    /// Must be called before GetText, which reads languageList without a null check.
    /// </summary>
    public void loaddata() {
        //文件路径不带扩展名
        TextAsset jsondata = Resources.Load<TextAsset>(jsonpath);
        // Expects a JSON array whose objects use the LanguageData field names as keys.
        languageList = JsonMapper.ToObject<List<LanguageData>>(jsondata.text);
    }

    public string GetText(string id) {
        LanguageData data = null;
        // Linear scan: null rows are skipped, and with duplicate ids the first row wins.
        for (int i = 0; i < languageList.Count; i++) {
            if (languageList[i] != null && languageList[i].id == id) {
                data = languageList[i];
                break;
            }
        }

        // An id with no matching row yields an empty string rather than null.
        if (data == null) {
            return "";
        }

        string result = "";

        // Any system language not listed falls back to English, so a Spanish device gets the
        // English text.
        switch (Application.systemLanguage) {
            case SystemLanguage.ChineseSimplified:
                result = data.ChineseSimplified;
                break;
            case SystemLanguage.Chinese:
                result = data.Chinese;
                break;
            case SystemLanguage.ChineseTraditional:
                result = data.ChineseTraditional;
                break;
            case SystemLanguage.English:
                result = data.English;
                break;
            case SystemLanguage.Japanese:
                result = data.Japanese;
                break;
            case SystemLanguage.French:
                result = data.French;
                break;
            case SystemLanguage.Russian:
                result = data.Russian;
                break;
            case SystemLanguage.Korean:
                result = data.Korean;
                break;
            case SystemLanguage.German:
                result = data.German;
                break;
            case SystemLanguage.Thai:
                result = data.Thai;
                break;
            default:
                result = data.English;
                break;
        }
       
        return result;
    }

    public override void Dispose() {
        
    }
}

/// <summary>
/// One row per text id, holding one string per supported language.
/// </summary>
public class LanguageData {
    public string id;
    public string ChineseSimplified;           //‌简体中文
    public string Chinese;                     //中文（中国）
    public string ChineseTraditional;          //‌繁体中文
    public string English;                     //英语
    public string Japanese;                    //日语
    public string French;                      //法语
    public string Russian;                     //俄语
    public string Korean;                      //韩语
    public string German;                      //德语
    public string Thai;                        //泰语
}
