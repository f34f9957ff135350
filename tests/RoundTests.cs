/*
 * Plays rounds through the host commands that GameTest wraps. Do sends clicks and drags,
 * Engine.Run advances simulated seconds, and Printed captures console output, where the ad line
 * shows up.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A round: countdown, steering, the timed mode, the end and the ad.
public class RoundTests : GameTest
{
    [Fact]
    public void PlayCountsDownThenBringsInTheAICars()
    {
        Start();
        Do("click PlayBtn");
        // The countdown is timed from the click: READY? at once, GO! by 2.2 s, and play by 2.6 s,
        // the same wait Play uses.
        Assert.Equal(GameState.GameStateReadying, GameManager.Instance.gameState);
        Assert.Equal("READY?", Find<Text>("ReadyText").text);
        Engine.Run(2.2f);
        Assert.Equal("GO!", Find<Text>("ReadyText").text);
        Engine.Run(0.4f);
        Assert.Equal(GameState.GameStatePlaying, GameManager.Instance.gameState);
        // Two more seconds bring every AI car in, each with its name, flag sprite and one or two
        // lives.
        Engine.Run(2f);
        foreach (AICar ai in AIs) {
            Assert.True(ai.gameObject.activeSelf);
            Assert.Equal(ai.carInfoItem.Name, ai.nameGameObject.GetComponent<TextMesh>().text);
            Assert.NotNull(ai.conutryGameObject.GetComponent<SpriteRenderer>().sprite);
            Assert.InRange(ai.leftLife, 1, 2);
        }
    }

    [Fact]
    public void DragSteersThePlayerAndTheCameraFollows()
    {
        Start();
        Play();
        Do("drag TouchPanel -1 -1");
        // The drag turns the player at once, before any frame: (-1, -1) gives yaw 225, and the
        // camera offset must then stay exactly the same.
        Vector3 start = Player.transform.position, offset = Camera.main.transform.position - start;
        Assert.Equal(225f, Player.transform.rotation.eulerAngles.y, 2);
        Engine.Run(0.5f);
        Assert.True(Player.transform.position.x < start.x - 2f && Player.transform.position.z < start.z - 2f);
        Assert.Equal(offset, Camera.main.transform.position - Player.transform.position);
        // A drag that leaves every UI element still measures from where it began.
        PlayerEvent touch = Find<PlayerEvent>("TouchPanel");
        // The begin event is at (1, -1) and the drag at (1, 0), a step of (0, 1) that gives yaw 0.
        // The drag event carries no pointerEnter.
        touch.OnBeginDrag(new PointerEventData { pointerEnter = touch.gameObject, position = new Vector2(1, -1) });
        touch.OnDrag(new PointerEventData { position = new Vector2(1, 0) });
        Assert.Equal(0f, Player.transform.rotation.eulerAngles.y, 2);
    }

    [Fact]
    public void TouchIgnoreLetsTheDragThroughTheCountdownText()
    {
        Start();
        // Dragging (1, 1) from the countdown text still steers the player to yaw 45.
        Do("click PlayBtn", "drag ReadyText 1 1");
        Assert.Equal(45f, Player.transform.rotation.eulerAngles.y, 2);
    }

    [Fact]
    public void TimedModeCountsDownThenFreezesTheAICars()
    {
        Start(0f);
        // leftTime is set before Play. 2.1 s after play begins, it reads 0 and the round is over,
        // and AI positions then stay exactly the same for half a second.
        GameManager.Instance.leftTime = 2;
        Play(GameMode.GameModeArena1);
        Engine.Run(2.1f);
        Assert.Equal(0, GameManager.Instance.leftTime);
        Assert.True(GameManager.Instance.timeUp);
        Assert.Equal(GameState.GameStateResult, GameManager.Instance.gameState);
        Vector3[] before = AIs.Select(a => a.transform.position).ToArray();
        Engine.Run(0.5f);
        Assert.Equal(before, AIs.Select(a => a.transform.position).ToArray());
    }

    [Fact]
    public void CameraPullsBackWhenThePlayerFallsInTimedMode()
    {
        Start(0f);
        Play(GameMode.GameModeArena1);
        // x 15 is the off-platform spot KnockOff also uses. 2.5 s later, the camera has tilted to
        // 66 degrees and pulled back to z near -14.58.
        Player.transform.position = new Vector3(15, 0, 0);
        Engine.Run(2.5f);
        Transform camera = Camera.main.transform;
        Assert.Equal(66f, camera.rotation.eulerAngles.x, 2);
        Assert.Equal(-14.58f, camera.position.z, 1);
        Assert.Equal(GameState.GameStateResult, GameManager.Instance.gameState);
    }

    [Fact]
    public void DebugVictorySendsEveryAICarOff()
    {
        PlayWithAllCars();
        // DebugVictory marks every AI car as dying at once, but not the player.
        Cars.DebugVictory();
        Assert.All(AIs, ai => Assert.True(ai.GetWillDie()));
        Assert.False(Player.GetWillDie());
    }

    [Fact]
    public void WinningShowsTheVictoryScreenAndAnAd()
    {
        PlayWithAllCars();
        Cars.DebugVictory();
        // By 1.5 s, only one car is left in the list.
        string printed = Printed(() => Engine.Run(1.5f));
        Assert.Single(Cars.cars);
        Assert.Equal(GameState.GameStateResult, GameManager.Instance.gameState);
        Assert.Contains("[ad] shown: YOUR_TGSDK_SCENE_ID_1", printed);
        Assert.Equal("Happy", Player.GetComponentInChildren<Animator>().stateName);
        Assert.True(Player.transform.Find("Car(Clone)").Find("Car_Crown").gameObject.activeSelf);
        Assert.Equal("Victory!", Find<Text>("VictoryText").text);
        Assert.True(GameObject.Find("VictoryCamera").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void AdShowsSceneOneOnceThenNone()
    {
        Start();
        // The first ShowAds prints a line naming scene 1; the second prints nothing at all.
        Assert.Contains("YOUR_TGSDK_SCENE_ID_1", Printed(() => AdsManager._inst.ShowAds()));
        Assert.Equal("", Printed(() => AdsManager._inst.ShowAds()));
    }

    [Fact]
    public void GameOverAndVictoryRules()
    {
        Start();
        GameManager.Instance.timeUp = true;
        // timeUp ends a default-mode round but not a death match, which ends once one car is left.
        // With the player destroyed, the round is still over but with no victory. The frame lets
        // Destroy take effect, as Unity defers it.
        Assert.True(Cars.GameOver());
        GameManager.Instance.gameMode = GameMode.GameModeDeathMatch;
        Assert.False(Cars.GameOver());
        Assert.False(Cars.Victory());
        Cars.cars.RemoveRange(1, Cars.cars.Count - 1);
        Assert.True(Cars.GameOver());
        Assert.True(Cars.Victory());
        Assert.Null(Cars.getOtherTarget(Cars.playerCar));
        Object.Destroy(Cars.playerCar);
        Engine.Frame();
        Assert.True(Cars.GameOver());
        Assert.False(Cars.Victory());
    }
}
