using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the example's scene and drives it the way the program does.
public abstract class GameTest
{
    protected static CarsController Cars { get { return GameManager.Instance.carsController; } }
    protected static PlayerCar Player { get { return Cars.playerCar.GetComponent<PlayerCar>(); } }
    protected static AICar[] AIs { get { return Cars.cars.Select(c => c.GetComponent<AICar>()).Where(a => a != null).ToArray(); } }

    // A player speed of 0 holds the player car at the centre while the round plays.
    protected static void Start(float playerSpeed = 7f)
    {
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        Scene.Build();
        GameManager.Instance.playerCarPrefab.GetComponent<Car>().speed = playerSpeed;
        Engine.Frame();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Assert.Null(Program.Command(c));
    }

    // Presses play and waits for the countdown: the round has begun.
    protected static void Play(GameMode mode = GameMode.GameModeNormal)
    {
        Do("click PlayBtn");
        GameManager.Instance.gameMode = mode;
        Engine.Run(2.6f);
        Assert.Equal(GameState.GameStatePlaying, GameManager.Instance.gameState);
    }

    // The player held at the centre, the round begun, every AI car in.
    protected static void PlayWithAllCars(GameMode mode = GameMode.GameModeNormal)
    {
        Start(0f);
        Play(mode);
        Engine.Run(2f);
    }

    protected static T Find<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }

    protected static T Get<T>(object o, string field)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType) {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new ArgumentException(field);
    }

    protected static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try {
            action();
        } finally {
            Console.SetOut(old);
        }
        return w.ToString();
    }

    // Two AI cars woken while the game still waits, so they stand still until bumped.
    protected static AICar[] Pair()
    {
        AICar a = AIs[0], b = AIs[1];
        a.gameObject.SetActive(true);
        b.gameObject.SetActive(true);
        Engine.Frame();
        return new[] { a, b };
    }

    // Sets a down facing yawA and b beside it at offset facing yawB; the next frame they touch.
    protected static void Bump(Car a, float yawA, Car b, Vector3 offset, float yawB)
    {
        a.transform.position = new Vector3(0, 0, -5);
        b.transform.position = new Vector3(3, 0, -5);
        Engine.Frame();
        a.transform.rotation = Quaternion.Euler(0, yawA, 0);
        b.transform.rotation = Quaternion.Euler(0, yawB, 0);
        b.transform.position = a.transform.position + offset;
        a.GetComponent<Rigidbody>().velocity = b.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Engine.Frame();
    }

    // The victim's last bump came from the killer; then it leaves the platform.
    protected static void KnockOff(Car victim, Car killer)
    {
        victim.lastCollisionCar = killer.gameObject;
        victim.transform.position = new Vector3(15, 0, 0);
        Engine.Frame();
    }

    protected static Vector3 Velocity(Car car) { return car.GetComponent<Rigidbody>().velocity; }
}
