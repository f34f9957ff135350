/*
 * Drives the car rules through the shared GameTest helpers. Each test builds the scene with Start
 * or PlayWithAllCars, places or bumps cars directly, and advances simulated time with Engine.Frame
 * and Engine.Run. It reads private state, such as AI targets and move types, by reflection through
 * Get.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// Cars: AI moves, bumps, falls, kills, revives, the shrinking platform.
public class CarTests : GameTest
{
    /// <summary>
    /// The tests read negativeInfinity in targetPosition as an AI car with no destination of its
    /// own.
    /// </summary>
    static Vector3 Target(AICar ai) { return Get<Vector3>(ai, "targetPosition"); }

    [Fact]
    public void AICarsWanderOnThePlatform()
    {
        PlayWithAllCars();
        Vector3[] before = AIs.Select(a => a.transform.position).ToArray();
        Engine.Run(1f);
        for (int i = 0; i < AIs.Length; i++) {
            // Each AI car must move more than half a unit in one simulated second, and its target
            // must lie within 0.01 of the nav mesh, so on the platform.
            Assert.True((AIs[i].transform.position - before[i]).magnitude > 0.5f);
            Assert.True(NavMesh.SamplePosition(Target(AIs[i]), out NavMeshHit hit, 0.01f, NavMesh.AllAreas));
        }
    }

    [Fact]
    public void AICarChasesWhenThreeOrFewerAreLeft()
    {
        PlayWithAllCars();
        // With the list cut to three and the rest hidden, one frame is enough for the first AI to
        // pick another listed car to follow.
        foreach (GameObject car in Cars.cars.Skip(3)) car.SetActive(false);
        Cars.cars.RemoveRange(3, Cars.cars.Count - 3);
        AICar ai = AIs[0];
        Engine.Frame();
        Assert.Equal(AICarMoveType.AICarMoveTypeFollow, Get<AICarMoveType>(ai, "nextAiMoveType"));
        GameObject target = Get<GameObject>(ai, "target");
        Assert.NotEqual(ai.gameObject, target);
        Assert.Contains(target, Cars.cars);
    }

    [Fact]
    public void BumpImpulsesForTailHeadAndSide()
    {
        Start();
        AICar[] pair = Pair();
        AICar a = pair[0], b = pair[1];
        // a rams b's tail: b is shoved ahead at 1.5 times the speed, a bounces back.
        Bump(a, 0, b, new Vector3(0, 0, 0.8f), 0);
        // Bump zeroes both velocities before the touching frame, so these values come from the
        // bump alone.
        Assert.Equal(9f, Velocity(b).z, 3);
        Assert.Equal(-6f, Velocity(a).z, 3);
        // Head on: both bounce back.
        Bump(a, 0, b, new Vector3(0, 0, 0.8f), 180);
        // At yaw 180, b faces a, so it is pushed back along +z at 6 rather than shoved at 9.
        Assert.Equal(6f, Velocity(b).z, 3);
        Assert.Equal(-6f, Velocity(a).z, 3);
        // Side by side: pushed apart.
        Bump(a, 0, b, new Vector3(0.8f, 0, 0), 0);
        Assert.Equal(6f, Velocity(b).x, 3);
        Assert.Equal(-6f, Velocity(a).x, 3);
    }

    [Fact]
    public void HitEffectIsThrottledPerPoint()
    {
        Start();
        Vector3 point = new Vector3(1, 1, 1);
        // A second effect at the same point is refused at once, while another point still passes.
        // The wait is Thread.Sleep with no frames run, so real time, not engine time, reopens the
        // point.
        Assert.True(Cars.CollisionEF(point));
        Assert.False(Cars.CollisionEF(point));
        Assert.True(Cars.CollisionEF(Vector3.zero));
        Thread.Sleep(600);
        Assert.True(Cars.CollisionEF(point));
    }

    [Fact]
    public void HeavierAICarKeepsItsCourseWhenBumped()
    {
        Start();
        AICar[] pair = Pair();
        AICar heavy = pair[0], light = pair[1];
        heavy.GetComponent<Rigidbody>().mass = 2f;
        bool lightFled = false;
        // Over ten side bumps, the doubled-mass car must never get a target, while the light one
        // needs one at least once, gathered with |=.
        for (int i = 0; i < 10; i++) {
            Bump(heavy, 0, light, new Vector3(0.8f, 0, 0), 0);
            Assert.Equal(Vector3.negativeInfinity, Target(heavy));
            lightFled |= !Target(light).Equals(Vector3.negativeInfinity);
        }
        Assert.True(lightFled);
    }

    [Fact]
    public void FallingOffScoresTheKillerAndTheSeaRemovesTheCar()
    {
        PlayWithAllCars();
        AICar victim = AIs[0];
        // With the victim holding 2, the killer's score becomes 3, matching the +3 tip.
        victim.scoreNumber = 2;
        KnockOff(victim, Player);
        Assert.True(victim.GetWillDie());
        Assert.Equal(3, Player.scoreNumber);
        Assert.Equal(1, Player.carInfoItem.killed);
        Assert.Equal(1.15f, Player.GetComponent<Rigidbody>().mass, 4);
        Assert.Equal("+3", Player.killTipGameObject.GetComponent<TextMesh>().text);
        // Times add up: the victim is off the list by 0.6 s, destroyed by 1.1 s, and the tip is
        // hidden by 2.6 s.
        Engine.Run(0.6f);
        Assert.Equal(0.8f, Player.transform.localScale.x, 4);
        Assert.DoesNotContain(victim.gameObject, Cars.cars);
        Engine.Run(0.5f);
        Assert.True(victim == null);
        Engine.Run(1.5f);
        Assert.False(Player.killTipGameObject.activeSelf);
    }

    [Fact]
    public void TimedModeKillShowsPlusOneWithoutGrowth()
    {
        PlayWithAllCars(GameMode.GameModeArena1);
        AICar victim = AIs[0];
        victim.scoreNumber = 2;
        KnockOff(victim, Player);
        Engine.Run(0.6f);
        Assert.Equal("+1", Player.killTipGameObject.GetComponent<TextMesh>().text);
        // In timed mode, the kill brings neither the 0.8 scale nor the 1.15 mass seen in normal
        // mode.
        Assert.Equal(0.5f, Player.transform.localScale.x);
        Assert.Equal(1f, Player.GetComponent<Rigidbody>().mass);
    }

    [Fact]
    public void TimedModeRevivesWhileLivesLast()
    {
        PlayWithAllCars(GameMode.GameModeArena1);
        AICar ai = AIs[0];
        // Two lives mean the first fall brings the car back onto the nav mesh with one life left,
        // and the second fall removes it.
        ai.leftLife = 2;
        KnockOff(ai, Player);
        Engine.Run(0.5f);
        Assert.Contains(ai.gameObject, Cars.cars);
        Assert.Equal(1, ai.leftLife);
        Assert.False(ai.GetWillDie());
        Assert.True(NavMesh.SamplePosition(ai.transform.position, out NavMeshHit hit, 0.01f, NavMesh.AllAreas));
        KnockOff(ai, Player);
        Engine.Run(0.5f);
        Assert.DoesNotContain(ai.gameObject, Cars.cars);
    }

    [Fact]
    public void PlatformShrinksToItsMinimumAndTheNavMeshFollows()
    {
        Start(0f);
        // In 4 s at rate 0.2, the box scale ends between 0.395 and 0.4. The nav mesh still covers
        // x 3.9 but no longer x 4.5, so it shrank with the box.
        GameManager.Instance.mapScaleRate = 0.2f;
        Play();
        Engine.Run(4f);
        Assert.InRange(Cars.mapBox.transform.localScale.x, 0.395f, 0.4f);
        Assert.True(Cars.mapBox.GetComponent<LocalNavMeshBuilder>().disableDymicNavMesh);
        Assert.True(NavMesh.SamplePosition(new Vector3(3.9f, 0, 0), out NavMeshHit hit, 0.01f, NavMesh.AllAreas));
        Assert.False(NavMesh.SamplePosition(new Vector3(4.5f, 0, 0), out hit, 0.01f, NavMesh.AllAreas));
    }

    [Fact]
    public void DoRotateCoversEveryQuadrantAndIgnoresZeroY()
    {
        Start();
        // Each yaw equals atan2(x, y) in degrees, brought into 0 to 360: (1, -1) gives 135, and
        // (-1, 1) gives -45, read as 315. A zero y leaves the rotation as it was.
        Player.DoRotate(new Vector3(1, -1, 0));
        Assert.Equal(135f, Player.transform.rotation.eulerAngles.y, 2);
        Player.DoRotate(new Vector3(-1, 1, 0));
        Assert.Equal(315f, Player.transform.rotation.eulerAngles.y, 2);
        Player.DoRotate(new Vector3(1, 0, 0));
        Assert.Equal(315f, Player.transform.rotation.eulerAngles.y, 2);
    }
}
