/*
 * Works the waiting screen through clicks and typing, then checks what the player sees and what
 * PlayerPrefs and SaveManager hold.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The waiting screen: name, vibration, skins, rank badge, settings.
public class WaitingTests : GameTest
{
    /// <summary>
    /// Reads the texture name in one material slot of the player's skinned mesh; the tests use slot
    /// 0 for the face and slot 1 for the body.
    /// </summary>
    static string Skin(int index) { return Player.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials[index].mainTexture.name; }

    [Fact]
    public void NameIsSavedAcrossRestarts()
    {
        Start();
        Do("type NameInput Bob");
        // Rebuilding without Start keeps PlayerPrefs, so the typed name must survive the rebuild.
        Scene.Build();
        Engine.Frame();
        Assert.Equal("Bob", Find<InputField>("NameInput").text);
    }

    [Fact]
    public void VibrationSwitchFlipsItsImageAndSilencesBumps()
    {
        Start();
        AICar ai = Pair()[0];
        // Bumping the player prints a vibrate line only while the switch is on.
        Assert.Contains("vibrate", Printed(() => Bump(Player, 0, ai, new Vector3(0.8f, 0, 0), 0)));
        Do("click ShakeBtn");
        Assert.Equal("shake_off", Find<Image>("ShakeBtn").sprite.name);
        Assert.DoesNotContain("vibrate", Printed(() => Bump(Player, 0, ai, new Vector3(0.8f, 0, 0), 0)));
        Do("click ShakeBtn");
        Assert.Equal("shake_on", Find<Image>("ShakeBtn").sprite.name);
    }

    [Fact]
    public void BodySkinWrapsIsSavedAndShown()
    {
        Start();
        // Left from the first body wraps to body5, saved as 5, and right from there wraps back to
        // body1.
        Do("click SkinLeftBtn");
        Assert.Equal("body5", Skin(1));
        Assert.Equal(5, SaveManager.Instance.playerSkin);
        Do("click SkinRightBtn");
        Assert.Equal("body1", Skin(1));
    }

    [Fact]
    public void FaceSkinSteps()
    {
        Start();
        // Right, right, left ends one step along, on face2, saved as 2.
        Do("click EmojiRightBtn", "click EmojiRightBtn", "click EmojiLeftBtn");
        Assert.Equal("face2", Skin(0));
        Assert.Equal(2, SaveManager.Instance.emojiSkin);
    }

    [Fact]
    public void RankBadgeShowsTheSavedLevel()
    {
        Start();
        Assert.Equal("Bronze 1", Find<Text>("LevelText").text);
        // Level 3 shows Silver 1 with its colours and badge; level 99 leaves the text as it was.
        PlayerPrefs.SetInt("playerLevel", 3);
        Engine.Frame();
        Text level = Find<Text>("LevelText");
        Assert.Equal("Silver 1", level.text);
        Assert.Equal(new Color(235 / 255f, 240 / 255f, 1f), level.color);
        Assert.Equal(new Color(70 / 255f, 80 / 255f, 110 / 255f), Find<Outline>("LevelText").effectColor);
        Assert.Equal("ranklevel_2", Find<Image>("LevelImage").sprite.name);
        PlayerPrefs.SetInt("playerLevel", 99);
        Engine.Frame();
        Assert.Equal("Silver 1", level.text);
    }

    [Fact]
    public void SettingsButtonOpensThePanel()
    {
        Start();
        Do("click SettingBtn");
        Assert.NotNull(GameObject.Find("SettingPanel(Clone)"));
    }

    [Fact]
    public void LevelUpGrowsTheBadgeAndBack()
    {
        Start();
        Transform box = GameObject.Find("LevelBox").transform;
        GameObject.Find("WaitingUI").GetComponent<WaitingUI>().LevelUp();
        // The scale is 1 at 1 s, between 1.3 and 1.4 at 1.26 s, and back to 1 by 1.56 s.
        Engine.Run(1f);
        Assert.Equal(1f, box.localScale.x);
        Engine.Run(0.26f);
        Assert.InRange(box.localScale.x, 1.3f, 1.4f);
        Engine.Run(0.3f);
        Assert.Equal(1f, box.localScale.x);
    }
}
