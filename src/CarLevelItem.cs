/*
 * Loads data/carlevel from Resources into a static list on the first GetCarLevel call and returns
 * the row for a 1-based level, so level 3 is levelList[2]. Levels below 1 or past the list's end
 * give null.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 段位: one row of data/carlevel per player level, from level 1.
/// </summary>
public class CarLevelItem
{
    public const string jsonpath = "data/carlevel";

    //段位名称 (文本id)
    public string grade;
    public int level;
    //"r,g,b"
    public string font;
    public string outline;
    public string icon;
    //ai追随目标的概率
    public float aiprobability;

    private static List<CarLevelItem> levelList;

    public static CarLevelItem GetCarLevel(int level)
    {
        if (levelList == null)
        {
            TextAsset jsondata = Resources.Load<TextAsset>(jsonpath);
            levelList = JsonMapper.ToObject<List<CarLevelItem>>(jsondata.text);
        }
        if (level < 1 || level > levelList.Count)
        {
            return null;
        }
        return levelList[level - 1];
    }
}
