/*
 * Wraps PlayerPrefs keys as read-through properties and setters. Every getter reads the stored
 * value on each call, falling back to level 1, name "Player", shake on and skins 1 when a key is
 * absent. Each Save method writes one key, and playerLevel has no setter here.
 */
using UnityEngine;

/// <summary>
/// 存档: the player's settings, kept in PlayerPrefs.
/// </summary>
public class SaveManager : MonoSingleton<SaveManager>
{
    public int playerLevel { get { return PlayerPrefs.GetInt("playerLevel", 1); } }
    public string playerName { get { return PlayerPrefs.GetString("playerName", "Player"); } }
    public bool disableShake { get { return PlayerPrefs.GetInt("disableShake", 0) == 1; } }
    //皮肤从1开始
    public int playerSkin { get { return PlayerPrefs.GetInt("playerSkin", 1); } }
    public int emojiSkin { get { return PlayerPrefs.GetInt("emojiSkin", 1); } }

    //震动开关
    public void SaveShake(bool disable)
    {
        PlayerPrefs.SetInt("disableShake", disable ? 1 : 0);
    }

    public void SavePlayerName(string name)
    {
        PlayerPrefs.SetString("playerName", name);
    }

    public void SavePlayerSkin(int skin)
    {
        PlayerPrefs.SetInt("playerSkin", skin);
    }

    public void SaveEmojiSkin(int skin)
    {
        PlayerPrefs.SetInt("emojiSkin", skin);
    }
}
