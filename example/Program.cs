/*
 * Drives the game from standard input. Main builds the scene, runs one Engine.Frame and prints the
 * screen, then reads lines until input ends. It echoes each line with "> " and prints either
 * Command's error or a fresh Screen. Command turns one line into a UI action on the object
 * GameObject.Find returns for its name, or hands a wait to Engine.Run. Drag replays the begin,
 * move and end of a drag with a frame between each step.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, then plays it from commands typed one a line (click NAME,
/// type NAME TEXT, drag NAME X Y, wait SECONDS) and prints the screen as text after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Engine.Frame();
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null) {
            line = line.Trim();
            // Blank lines and lines starting with # are neither echoed nor run, so a command
            // script can carry its own notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string error = Command(line);
            Console.WriteLine(error ?? Screen());
        }
    }

    // Runs one command and the frames it takes; returns what was wrong with it, or null.
    public static string Command(string line)
    {
        // The line is split on single spaces, so a doubled space leaves an empty part: "click
        // PlayBtn" has three parts and is rejected.
        string[] parts = line.Split(' ');
        float number;
        // A line is a wait only when "wait" comes with exactly one invariant-culture number. "wait
        // 1.5" runs, while "wait 1,5" falls through and is looked up as an object named "1,5".
        if (parts[0] == "wait" && parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
            Engine.Run(number);
            return null;
        }
        // Every command other than wait needs a name, and Unity's GameObject.Find sees only active
        // objects, so a button on a hidden panel gives this error.
        GameObject target = parts.Length > 1 ? GameObject.Find(parts[1]) : null;
        if (target == null) return "bad command or no active object: " + line;
        if (parts[0] == "click" && parts.Length == 2 && target.GetComponent<Button>() != null) {
            target.GetComponent<Button>().onClick.Invoke();
        } else if (parts[0] == "type" && parts.Length > 2 && target.GetComponent<InputField>() != null) {
            InputField field = target.GetComponent<InputField>();
            // The words after the name are rejoined with single spaces, so "type NameInput Big
            // Red" gives "Big Red". onEndEdit is then invoked by hand with that text, as if
            // editing had ended.
            field.text = string.Join(" ", parts.Skip(2));
            field.onEndEdit.Invoke(field.text);
        } else if (parts[0] == "drag" && parts.Length == 4) {
            // float.Parse throws on a coordinate that is not an invariant-culture number, and
            // Command does not catch it.
            Vector2 to = new Vector2(float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
            Drag(target, to);
        } else {
            return "bad command: " + line;
        }
        Engine.Frame();
        return null;
    }

    // A touch on an object whose raycast filter lets it through lands on the full-screen
    // TouchPanel behind every other UI object; the handler is looked up the parents, as Unity does.
    static void Drag(GameObject target, Vector2 to)
    {
        foreach (ICanvasRaycastFilter filter in target.GetComponents<ICanvasRaycastFilter>())
            if (!filter.IsRaycastLocationValid(Vector2.zero, null)) target = GameObject.Find("TouchPanel");
        PointerEventData data = new PointerEventData { pointerEnter = target, position = Vector2.zero };
        IBeginDragHandler begin = target.transform.GetComponentInParent<IBeginDragHandler>();
        IDragHandler drag = target.transform.GetComponentInParent<IDragHandler>();
        IEndDragHandler end = target.transform.GetComponentInParent<IEndDragHandler>();
        if (begin != null) begin.OnBeginDrag(data);
        Engine.Frame();
        // The pointer jumps straight from zero to the end point, so OnDrag gets a single event
        // with no points in between.
        data.position = to;
        if (drag != null) drag.OnDrag(data);
        Engine.Frame();
        if (end != null) end.OnEndDrag(data);
    }

    public static string Screen()
    {
        GameManager game = GameManager.Instance;
        string screen = string.Format(CultureInfo.InvariantCulture, "t={0:F2} state={1} mode={2} leftTime={3}\n", Time.time, game.gameState, game.gameMode, game.leftTime);
        foreach (GameObject g in game.carsController.cars.Where(c => c != null && c.activeInHierarchy)) {
            Car car = g.GetComponent<Car>();
            SpriteRenderer flag = g.GetComponentInChildren<SpriteRenderer>();
            SkinnedMeshRenderer skin = g.GetComponentInChildren<SkinnedMeshRenderer>();
            // The name comes from carInfoItem when it is set, and the two coordinates are x and z
            // on the ground plane. For the player car, skin prints material 1 and then material 0,
            // which Scene.Build fills as Body and then Face. With the prefab's materials it reads
            // skin=body1/face1.
            screen += string.Format(CultureInfo.InvariantCulture, "car {0} {1}lives={2} at ({3:F1}, {4:F1}) scale={5:F2} score={6} kills={7}{8}{9}\n",
                car.carInfoItem != null ? car.carInfoItem.Name : g.name, flag != null && flag.sprite != null ? "flag=" + flag.sprite.name + " " : "",
                car.leftLife, g.transform.position.x, g.transform.position.z, g.transform.localScale.x, car.scoreNumber,
                car.carInfoItem != null ? car.carInfoItem.killed : 0, car is PlayerCar && skin != null ? " skin=" + skin.sharedMaterials[1].mainTexture.name + "/" + skin.sharedMaterials[0].mainTexture.name : "",
                car.GetWillDie() ? " FALLING" : "");
        }
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) screen += "[" + t.gameObject.name + "] " + t.text + "\n";
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) screen += "[" + t.gameObject.name + "] " + t.text + "\n";
        foreach (InputField t in UnityEngine.Object.FindObjectsOfType<InputField>()) screen += "[" + t.gameObject.name + "] " + t.text + "\n";
        foreach (Image t in UnityEngine.Object.FindObjectsOfType<Image>()) screen += "[" + t.gameObject.name + "] " + (t.sprite != null ? t.sprite.name : "") + "\n";
        return screen;
    }
}
