/*
 * Checks Localization's choice of text by CurrentUICulture, and two Util angle helpers.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

// Localization and Util.
public class RulesTests : GameTest
{
    [Fact]
    public void LocalizationFollowsTheSystemLanguage()
    {
        Start();
        Localization texts = Singleton<Localization>.instance;
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CN");
        Assert.Equal("胜利！", texts.GetText("victory"));
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("es-ES");
        // es-ES yields the English text, and an unknown id yields an empty string.
        Assert.Equal("Victory!", texts.GetText("victory"));
        Assert.Equal("", texts.GetText("no_such_id"));
    }

    [Fact]
    public void UtilForceAndAngles()
    {
        // Angle 90 with 10 puts all the force on x. Both min-angle cases are 20, the first across
        // the 360 wrap.
        Vector3 force = Util.GetForceByAngles(90, 10);
        Assert.Equal(10f, force.x, 4);
        Assert.Equal(0f, force.z, 4);
        Assert.Equal(20f, Util.GetMinAngleByAngles(350, 10));
        Assert.Equal(20f, Util.GetMinAngleByAngles(10, 30));
    }
}
