// The scene and prefabs that Unity would load from the project's scene file, built from code: the objects, components
// and inspector values that the game's scripts look up. Art and sound are blank placeholders.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole object tree in one call, before any frame runs: inactive templates under
/// Prefabs first, then the live StartCamera and UI roots, each component's fields pointing at
/// objects made just before it.
/// </summary>
public static class Scene
{
    // Sets an inspector field, private ones too, as Unity's serialization does.
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        // The component is added before any field is set, so anything that runs while it is being
        // added sees those fields unset.
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    static GameObject Make(string name, Transform parent = null, Vector3 at = default, bool rect = false)
    {
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Position is set after parenting, so at is relative to the parent; with a null parent the
        // object is a root.
        go.transform.parent = parent;
        go.transform.localPosition = at;
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var field = Make(name, parent, rect: true).AddComponent<TextMeshProUGUI>();
        // Left empty, the text is skipped by Commands.Screen until something fills it.
        field.text = text;
        return field;
    }

    static CanvasGroup Panel(string name, Transform parent, bool shown)
    {
        var group = Make(name, parent, rect: true).AddComponent<CanvasGroup>();
        // Alpha 0 hides the panel and everything under it from Commands.Screen, which checks each
        // CanvasGroup up the parent chain.
        group.alpha = shown ? 1 : 0;
        group.interactable = group.blocksRaycasts = shown;
        return group;
    }

    static InteractableManager.IntPrefab Thing<T>(string name, Transform prefabs, int weight) where T : Interactable
    {
        // Each template gets the Interactable tag, a 1 by 4 box and an icon sprite named after it;
        // the weights given in Build add up to 3 + 2 × 5 + 1 = 14.
        var thing = Make(name, prefabs);
        thing.tag = "Interactable";
        thing.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
        thing.AddComponent<T>().icon = new Sprite { name = name };
        return new InteractableManager.IntPrefab { prefab = thing, weight = weight };
    }

    public static void Build()
    {
        // Prefabs: templates that Instantiate copies, inactive so that none of them plays or is found.
        var prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        var floor = Make("Floor", prefabs);
        // With the stub's layer list this is layer 1, so GetMask("Floor") gives 1 << 1 = 2 and
        // Physics2D.Raycast keeps only boxes whose layer bit is in its mask.
        floor.layer = LayerMask.NameToLayer("Floor");
        floor.AddComponent<Floor>();
        var floorBox = floor.AddComponent<BoxCollider2D>();
        floorBox.size = new Vector2(Floor.width, 1);
        // The half-width offset makes the box run from the floor's own x to x + Floor.width
        // instead of centring on it: at x = 0 with a width of 10, Min.x is 0 + 5 − 5 = 0 and Max.x
        // is 10.
        floorBox.offset = new Vector2(Floor.width / 2, 0);

        var things = new List<InteractableManager.IntPrefab>
        {
            Thing<Wall>("Wall", prefabs, 3), Thing<Caltrop>("Caltrop", prefabs, 2), Thing<SpeedBoost>("SpeedBoost", prefabs, 2),
            Thing<ScoreBoost>("ScoreBoost", prefabs, 2), Thing<Goop>("Goop", prefabs, 2), Thing<Ice>("Ice", prefabs, 2),
            Thing<Combo>("Combo", prefabs, 1),
        };

        var sfx = Make("SFX", prefabs);
        sfx.AddComponent<AudioSource>();
        var derpy = Make("Derpy", prefabs);
        derpy.AddComponent<Rigidbody2D>();

        var indicator = Panel("Indicator", prefabs, true).gameObject;
        Add<Indicator>(indicator, ("icon", Make("Icon", indicator.transform, rect: true).AddComponent<Image>()),
            ("distText", Text("Dist", indicator.transform)), ("upArrow", Text("Up", indicator.transform)), ("downArrow", Text("Down", indicator.transform)));

        var line = Make("ScoreLine", prefabs, rect: true);
        line.AddComponent<Image>();
        var scoreLine = line.AddComponent<ScoreLine>();
        scoreLine.nameField = Text("Name", line.transform, "Name");
        scoreLine.score = Text("Score", line.transform, "Score");
        scoreLine.distance = Text("Distance", line.transform, "Distance");
        scoreLine.time = Text("Time", line.transform, "Time");
        // The name entry starts inactive while the other texts hold placeholder words;
        // ScoresHandler gets this template as scoreLinePrefab.
        scoreLine.nameEntryField = Text("NameEntry", line.transform, "type a name").gameObject;
        scoreLine.nameEntryField.SetActive(false);

        var world = Make("World", prefabs);
        var player = Make("Player", world.transform, new Vector3(0, 1000, 0));
        var terrain = Make("Terrain", world.transform);
        // The first floor is copied to the player's start 1000 units up, under Terrain, and then
        // named back to Floor whatever name Instantiate gives a copy.
        var firstFloor = Object.Instantiate(floor, player.transform.position, Quaternion.identity, terrain.transform);
        firstFloor.name = "Floor";
        Add<FloorManager>(terrain, ("currentFloor", firstFloor.GetComponent<Floor>()), ("floorPrefab", floor),
            ("floorContainer", Make("Floors", terrain.transform).transform), ("containerPrefab", Make("Floors", prefabs)));
        var overlays = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Names are picked by index, so overlays 0, 1 and 2 are Gak, Swirl and Ice, the order
            // in which Player's three overlay fields are filled below.
            overlays[i] = Make(new[] { "Gak", "Swirl", "Ice" }[i] + "Overlay", player.transform);
            overlays[i].SetActive(false);
        }
        // Player and FloorManager are given the same Floor component as currentFloor, so both
        // start on one shared floor.
        Add<Player>(player, ("curSpeed", 2f), ("pony", Make("Pony", player.transform).transform), ("currentFloor", firstFloor.GetComponent<Floor>()),
            ("gakOverlay", overlays[0]), ("swirlOverlay", overlays[1]), ("iceOverlay", overlays[2]));
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<Rigidbody2D>();
        // As a child of the player the camera keeps an offset of 10 in x and −10 in z, moving with
        // it; the stub camera looks along +z, so the player sits 10 units ahead.
        var mainCamera = Make("Main Camera", player.transform, new Vector3(10, 0, -10));
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraController>();
        var interactables = Make("Interactables", world.transform);
        Add<InteractableManager>(interactables, ("prefabs", things), ("container", interactables.transform));

        // The scene.
        var startCamera = Make("StartCamera");
        // The music source is on StartCamera itself; each clip is a blank half second, so with the
        // stub AudioSource a sound shows in Commands.Screen for 0.5 s of unscaled time after Play.
        Add<AudioManager>(startCamera, ("music", startCamera.AddComponent<AudioSource>()), ("sfxPrefab", sfx),
            ("bonk", new AudioClip("bonk", .5f)), ("slip", new AudioClip("slip", .5f)), ("ice", new AudioClip("ice", .5f)), ("ding", new AudioClip("ding", .5f)),
            ("error", new AudioClip("error", .5f)), ("speedup", new AudioClip("speedup", .5f)), ("gak", new AudioClip("gak", .5f)));

        // Commands finds this root by the name UI to send OnEscape, and GameController, UIManager
        // and InputManager all sit on it, so each of them receives that message.
        var ui = Make("UI", rect: true).transform;
        var startMenu = Panel("StartMenu", ui, true);
        Text("Text", startMenu.transform, "Hold Space to ride");
        var gameOver = Panel("GameOver", ui, false);
        // Main is nested inside GameOver, so it shows only when both alphas are above 0.
        var gameOverMain = Panel("Main", gameOver.transform, false);
        var gameOverScore = Text("Score", gameOverMain.transform);
        var gameOverText = Text("Text", gameOverMain.transform);
        // This row is only a label; clicks arrive as send commands from Program.
        Text("Buttons", gameOverMain.transform, "scores  restart  settings  quit");

        var background = Make("Background", ui, rect: true);
        var sky = background.AddComponent<Canvas>();
        Add<Background>(background, ("derpyPrefab", derpy));
        Make("Clouds", background.transform, rect: true);
        Make("Hills", background.transform, rect: true);

        var escapeMenu = Panel("EscapeMenu", ui, false);
        escapeMenu.gameObject.AddComponent<EscapeMenu>();
        Text("Buttons", escapeMenu.transform, "continue  restart  settings  quit");
        var scores = Panel("Scores", ui, false).gameObject;
        Add<ScoresHandler>(scores, ("scoreLinePrefab", line), ("scoreLineContainer", Make("Lines", scores.transform, rect: true).transform));
        var settings = Panel("Settings", ui, false).gameObject;
        Add<SettingsHandler>(settings, ("volumeSlider", Make("Volume", settings.transform, rect: true).AddComponent<Slider>()),
            ("forcedAspectCheckbox", Make("ForcedAspect", settings.transform, rect: true).AddComponent<Toggle>()));
        Text("Text", settings.transform, "volume  back");

        var info = Make("Info", ui, rect: true);
        var t = info.transform;
        Add<InfoUI>(info, ("scoreField", Text("Score", t)), ("speedField", Text("Speed", t)), ("altitudeField", Text("Altitude", t)),
            ("timeField", Text("Time", t)), ("distanceField", Text("Distance", t)), ("angleField", Text("Angle", t)), ("scoreMultField", Text("Mult", t)),
            ("sunbeam", Make("Sunbeam", t, rect: true).AddComponent<Image>()), ("indicatorPanel", Make("Indicators", t, rect: true).transform),
            ("indicatorPrefab", indicator));

        // The Camera for GameController is added to StartCamera here, after AudioManager.
        Add<GameController>(ui.gameObject, ("worldPrefab", world), ("startCamera", startCamera.AddComponent<Camera>()));
        var uiManager = ui.gameObject.AddComponent<UIManager>();
        // UIManager's fields are public, so they are set directly instead of through Add.
        uiManager.startMenu = startMenu;
        uiManager.gameOverScreen = gameOver;
        uiManager.gameOverMain = gameOverMain;
        uiManager.gameOverScore = gameOverScore;
        uiManager.gameOverText = gameOverText;
        uiManager.sky = sky;
        ui.gameObject.AddComponent<InputManager>();
    }
}
