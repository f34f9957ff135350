/*
 * Builds the game's scene hierarchy in code and wires every reference field the scripts read. Make
 * creates each root inactive and records it in roots, so components added during Build see no
 * Awake or OnEnable until the closing loop activates the roots in creation order. Prefabs and
 * VictoryCamera stay inactive. Prefabs holds the templates GameManager instantiates, and UIManager
 * switches VictoryCamera on. Engine.Clear and a fresh roots list make each Build start over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds what the Unity scene and its prefabs would hold, with the Inspector values the scripts
/// leave to them. Textures and sprites are blank placeholders.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Build sets this anew before any call to Make, and Make adds every parentless object to it.
    /// </summary>
    static List<GameObject> roots;

    // A root is built inactive and woken at the end, as a loaded scene is.
    static GameObject Make(string name, GameObject parent, params Type[] types)
    {
        GameObject g = new GameObject(name, types);
        if (parent == null) {
            // The root is deactivated before anything is added to it, so its components and its
            // children's components wait for the final loop.
            g.SetActive(false);
            roots.Add(g);
        } else {
            g.transform.parent = parent.transform;
        }
        return g;
    }

    static GameObject UI(string name, GameObject parent) { return Make(name, parent, typeof(RectTransform)); }

    static Button ButtonIn(string name, GameObject parent) { return UI(name, parent).AddComponent<Button>(); }

    /// <summary>
    /// Names are numbered from 1: Textures("body", 5) gives body1 to body5, each a blank 1 by 1
    /// texture.
    /// </summary>
    static Texture[] Textures(string name, int count)
    {
        return Enumerable.Range(1, count).Select(i => (Texture)new Texture2D(1, 1) { name = name + i }).ToArray();
    }

    static Sprite SpriteNamed(string name) { return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero); }

    /// <summary>
    /// collisionPrefab, diePrefab and dieMagmaPrefab all share the same effect prefab.
    /// </summary>
    static void Setup(Car car, GameObject model, GameObject tail, GameObject effect, Texture[] bodies, Texture[] faces)
    {
        car.carPrefab = model;
        car.tailPrefab = tail;
        car.collisionPrefab = effect;
        car.diePrefab = effect;
        car.dieMagmaPrefab = effect;
        car.carBodyTextures = bodies;
        car.carFaceTextures = faces;
    }

    static GameObject CarPrefab(string name, GameObject prefabs)
    {
        GameObject car = Make(name, prefabs);
        car.tag = "Car";
        // Both car types are half scale, which Screen prints as scale=0.50 until something
        // rescales them.
        car.transform.localScale = Vector3.one * 0.5f;
        car.AddComponent<Rigidbody>();
        return car;
    }

    public static void Build()
    {
        // Engine.Clear runs first, then roots is reset; Make needs roots to be non-null.
        Engine.Clear();
        roots = new List<GameObject>();
        GameObject prefabs = Make("Prefabs", null);

        GameObject camera = Make("Main Camera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(60, 0, 0);

        // The platform: its top face at y = 0; the sea below it.
        GameObject map = Make("Map", null);
        map.AddComponent<LocalNavMeshBuilder>();
        GameObject ground = Make("Ground", map);
        ground.tag = "Map";
        // The box is 1 thick and sits 0.5 down, so it spans y from -1 to 0 and x and z from -10 to
        // 10. Map carries no BoxCollider of its own, so LocalNavMeshBuilder's
        // GetComponentInChildren finds this one and builds on its top face.
        ground.transform.localPosition = new Vector3(0, -0.5f, 0);
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.isTrigger = true;
        groundBox.size = new Vector3(20, 1, 20);
        GameObject ocean = Make("Ocean", null);
        ocean.tag = "OceanDie";
        // The ocean sits 3 below the platform top and is 200 wide, so a car falling off the 20 by
        // 20 platform meets this OceanDie trigger.
        ocean.transform.position = new Vector3(0, -3, 0);
        BoxCollider oceanBox = ocean.AddComponent<BoxCollider>();
        oceanBox.isTrigger = true;
        oceanBox.size = new Vector3(200, 1, 200);

        CarsController carsController = Make("CarsController", null).AddComponent<CarsController>();
        carsController.mapBox = map;

        // Prefabs: effect, tail, the car model, the player car and the AI car.
        GameObject effect = Make("Effect", prefabs);
        effect.AddComponent<ParticleSystem>();
        GameObject tail = Make("Tail", prefabs);
        Make("Trail", tail).AddComponent<TrailRenderer>();
        GameObject model = Make("Car", prefabs);
        // Exit is a thin trigger carrying CarExit, part of the shared model that both car prefabs
        // receive as carPrefab.
        GameObject exit = Make("Exit", model);
        exit.AddComponent<CarExit>();
        BoxCollider exitBox = exit.AddComponent<BoxCollider>();
        exitBox.isTrigger = true;
        exitBox.size = new Vector3(0.4f, 1f, 0.4f);
        GameObject carModel = Make("Car_Model", model);
        carModel.AddComponent<Animator>();
        Texture[] bodies = Textures("body", 5), faces = Textures("face", 5);
        // Face is material 0 and Body is material 1, each starting on the first texture of its
        // set; Program.Screen reads them in that order.
        carModel.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] {
            new Material(Shader.Find("Standard")) { name = "Face", mainTexture = faces[0] },
            new Material(Shader.Find("Standard")) { name = "Body", mainTexture = bodies[0] }
        };
        CapsuleCollider capsule = Make("Body", Make("Collider", model)).AddComponent<CapsuleCollider>();
        capsule.radius = 1f;
        capsule.height = 2f;
        Make("Car_Crown", model).SetActive(false);

        GameObject playerPrefab = CarPrefab("PlayerCar", prefabs);
        PlayerCar player = playerPrefab.AddComponent<PlayerCar>();
        Setup(player, model, tail, effect, bodies, faces);
        player.killTipGameObject = Make("KillTip", playerPrefab);
        player.killTipGameObject.AddComponent<TextMesh>();
        player.killTipGameObject.SetActive(false);

        GameObject aiPrefab = CarPrefab("AICar", prefabs);
        // Only the AI prefab gets a NavMeshAgent; the player prefab has none.
        aiPrefab.AddComponent<NavMeshAgent>();
        AICar ai = aiPrefab.AddComponent<AICar>();
        Setup(ai, model, tail, effect, bodies, faces);
        ai.infoGameObject = Make("Info", aiPrefab);
        ai.nameGameObject = Make("Name", ai.infoGameObject);
        ai.nameGameObject.AddComponent<TextMesh>();
        ai.conutryGameObject = Make("Country", ai.infoGameObject);
        ai.conutryGameObject.AddComponent<SpriteRenderer>();

        // The setting panel lives under Prefabs, so it stays inactive, and UIManager only holds it
        // as settingPrefab.
        GameObject setting = UI("SettingPanel", prefabs);
        UI("SettingTitle", setting).AddComponent<Text>().text = "SETTINGS";

        // GameManager's Start instantiates both prefabs and hands each the carsController. These
        // three fields must therefore be set before the root is activated.
        GameManager gameManager = Make("GameManager", null).AddComponent<GameManager>();
        gameManager.playerCarPrefab = playerPrefab;
        gameManager.aiCarPrefab = aiPrefab;
        gameManager.carsController = carsController;
        Make("AdsManager", null).AddComponent<AdsManager>();

        // The canvas: touch panel, the three panels, and the victory camera.
        GameObject canvas = UI("Canvas", null);
        // TouchPanel carries PlayerEvent, and Program.Drag redirects filtered touches to it by
        // name.
        UI("TouchPanel", canvas).AddComponent<PlayerEvent>();

        GameObject readying = UI("ReadyingUI", canvas);
        // The panel is deactivated here, though UIManager sets all three panels from the game
        // state every frame anyway.
        readying.SetActive(false);
        ReadyingUI readyingUI = readying.AddComponent<ReadyingUI>();
        readyingUI.textObj = UI("ReadyText", readying);
        readyingUI.textObj.AddComponent<Text>();
        readyingUI.textObj.AddComponent<Outline>();
        readyingUI.textObj.AddComponent<TouchIgnore>();
        readyingUI.bottomPannel = UI("Bottom", readying).transform;

        GameObject waiting = UI("WaitingUI", canvas);
        WaitingUI waitingUI = waiting.AddComponent<WaitingUI>();
        waitingUI.playBtn = ButtonIn("PlayBtn", waiting).gameObject;
        waitingUI.shakeGameObject = ButtonIn("ShakeBtn", waiting).gameObject;
        waitingUI.shakeGameObject.AddComponent<Image>();
        waitingUI.shakeImages = new[] { SpriteNamed("shake_off"), SpriteNamed("shake_on") };
        waitingUI.skinLeftBtn = ButtonIn("SkinLeftBtn", waiting).gameObject;
        waitingUI.skinRightBtn = ButtonIn("SkinRightBtn", waiting).gameObject;
        waitingUI.emojiLeftBtn = ButtonIn("EmojiLeftBtn", waiting).gameObject;
        waitingUI.emojiRightBtn = ButtonIn("EmojiRightBtn", waiting).gameObject;
        waitingUI.levelBox = UI("LevelBox", waiting);
        waitingUI.levelText = UI("LevelText", waitingUI.levelBox);
        waitingUI.levelText.AddComponent<Text>();
        waitingUI.levelText.AddComponent<Outline>();
        waitingUI.levelImage = UI("LevelImage", waitingUI.levelBox);
        waitingUI.levelImage.AddComponent<Image>();
        waitingUI.nameInput = UI("NameInput", waiting);
        waitingUI.nameInput.AddComponent<InputField>();
        // SettingBtn is the only button given a listener in Build.
        ButtonIn("SettingBtn", waiting).onClick.AddListener(waitingUI.SettingAction);

        GameObject victory = UI("VictoryUI", canvas);
        victory.SetActive(false);
        VictoryUI victoryUI = victory.AddComponent<VictoryUI>();
        victoryUI.victoryTipGameObject = UI("VictoryText", victory);
        victoryUI.victoryTipGameObject.AddComponent<Text>();
        victoryUI.victoryTipGameObject.AddComponent<LocalizedText>().TextID = "victory";

        GameObject victoryCamera = Make("VictoryCamera", null);
        victoryCamera.AddComponent<ParticleSystem>();
        // VictoryCamera is its own victoryEF, pointing at the ParticleSystem it carries.
        victoryCamera.AddComponent<VicotryCamera>().victoryEF = victoryCamera;

        UIManager uiManager = Make("UIManager", null).AddComponent<UIManager>();
        uiManager.settingPrefab = setting;
        uiManager.waitingUI = waiting;
        uiManager.readyingUI = readying;
        uiManager.victoryUI = victory;
        uiManager.victoryCamera = victoryCamera;

        // Activation follows creation order: Main Camera, Map, Ocean, CarsController, GameManager,
        // AdsManager, Canvas, and UIManager last. Skipping Prefabs keeps the templates inactive,
        // and VictoryCamera waits for UIManager.
        foreach (GameObject root in roots)
            if (root != prefabs && root != victoryCamera) root.SetActive(true);
    }
}
