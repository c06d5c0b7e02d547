// The start: does the host's part for the game's scripts. It builds the three scenes in code, loads
// scene 0, then reads commands from standard input and prints one status line after each.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine's player loop: builds the scenes in code, drives frames from standard
/// input and reports each result as one status line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each frame advances game time by 0.02 s, so "run 50" moves the game on by one second.
    /// </summary>
    const float FrameTime = 0.02f;
    public static TutorialManager tutorial;

    public static void Main()
    {
        RegisterScenes();
        SceneManager.LoadScene(0);
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries keeps doubled spaces from making empty words. A rejected command
            // runs no frame and changes no axis.
            Console.WriteLine(Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) ? Status() : "unknown command: " + line);
        }
    }

    public static void RegisterScenes()
    {
        Host.AddScene(0, BuildTutorial);
        Host.AddScene(1, BuildLevel);
        Host.AddScene(2, BuildLogbook);
    }

    static bool Command(string[] words)
    {
        // Words that do not parse become NaN rather than being dropped, so every argument keeps
        // its position.
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        // Scenes 0 and 1 build a ship; the logbook scene at index 2 does not.
        bool shipHere = SceneManager.GetActiveScene().buildIndex < 2;
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            // "run" takes a whole, non-negative frame count and then optional horizontal and
            // vertical axis values. "run 0 1" sets the axes without advancing any frame.
            case "run" when numbers.Length >= 1 && numbers.Length <= 3 && !numbers.Any(float.IsNaN) && numbers[0] >= 0 && numbers[0] % 1 == 0:
                frames = (int)numbers[0];
                break;
            case "jump" when words.Length == 1:
                Host.PressButton("Jump");
                break;
            case "click" when words.Length == 1:
                // Only the first active button in creation order is clicked. Nothing happens when
                // no button is active.
                Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null)?.onClick.Invoke();
                break;
            case "hit" when words.Length == 2 && shipHere:
                // A throwaway object carries the tag named in the command, so the ship's collision
                // handler can be tested with any tag.
                var other = new GameObject("Hit") { tag = words[1] };
                Ship.instance.gameObject.SendMessage("OnCollisionEnter", new Collision(other));
                GameObject.Destroy(other);
                break;
            default:
                return false;
        }
        // Both axes are set on every accepted command. Any command that gives no axis values
        // releases them to 0, and so do "jump", "click" and "hit".
        Host.SetAxis("Horizontal", numbers.ElementAtOrDefault(1));
        Host.SetAxis("Vertical", numbers.ElementAtOrDefault(2));
        // Every command except "run" advances exactly one frame.
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(FrameTime);
        }
        return true;
    }

    static string Status()
    {
        int scene = SceneManager.GetActiveScene().buildIndex;
        // The scene index decides which groups of fields follow. Scenes 0 and 1 show the ship and
        // level, scene 0 adds the tutorial, and scene 2 shows the logbook.
        string status = $"t={Time.time:F2} scene={scene} transition={SceneTransition.instance.state}";
        if (scene < 2)
        {
            Rigidbody ship = Ship.instance.body;
            LevelManager level = LevelManager.instance;
            // The heading is the rotation's y angle, which is always in 0..360.
            status += $" ship={ship.transform.position} heading={ship.transform.rotation.eulerAngles.y:F1} speed={ship.velocity.magnitude:F2}"
                + $" progress={level.playerProgress:F2} state={level.curState} boulders={Host.objects.Count(o => o.name == "Boulder")}"
                + $" obstacles={Host.objects.Count(o => o.tag == "Obstacle")} loss={level.lossScreen.fade:F2}";
        }
        if (scene == 0)
        {
            // The message is the first one fading in. It prints as empty quotes when none is.
            Fade shown = new[] { tutorial.steeringMessage, tutorial.boostMessage, tutorial.avoidanceMessage }.FirstOrDefault(f => f.fadeDir > 0);
            status += $" steering={tutorial.steeringDisplay.value:F2} boost={tutorial.boostDisplay.value:F2} message=\"{shown?.gameObject.name}\"";
        }
        if (scene == 2)
        {
            Logbook logbook = Logbook.instance;
            status += $" logbook=\"{logbook.text.text}\"" + (logbook.button.gameObject.activeSelf ? $" button=\"{logbook.buttonText.text}\"" : "");
        }
        return status;
    }

    /// <summary>
    /// SetParent with worldPositionStays false leaves the new object at the zero local pose under
    /// its parent, or at the root when the parent is null.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent, false);
        return obj.AddComponent<T>();
    }

    static Fade AddFade(string name, Transform parent = null)
    {
        Fade fade = Add<Fade>(name, parent);
        fade.fadeSpeed = 2;
        fade.startHidden = true;
        // The text is the name itself, so status lines can report the name shown.
        fade.gameObject.AddComponent<TextMeshProUGUI>().text = name;
        return fade;
    }

    static void BuildTransition()
    {
        SceneTransition transition = Add<SceneTransition>("Transition");
        transition.transition = AddFade("Overlay", transition.transform);
    }

    /// <summary>
    /// The parts both level scenes share: transition, ocean, ship, camera and the level with its
    /// loss screen.
    /// </summary>
    static LevelManager BuildSea(float levelLength, out Ship ship)
    {
        BuildTransition();
        OceanManager ocean = Add<OceanManager>("Ocean");
        ocean.density = 1;
        ocean.noiseFrequeancy = 0.1f;
        ocean.noiseAmplitude = 1;
        ocean.noiseScrollSpeed = new Vector2(0.3f, 0.2f);
        OceanPlane plane = Add<OceanPlane>("OceanPlane");
        plane.filter = plane.gameObject.AddComponent<MeshFilter>();
        plane.radius = 10;
        plane.cellSize = 2;

        ship = Add<Ship>("Ship");
        ship.body = ship.gameObject.AddComponent<Rigidbody>();
        ship.body.mass = 8;
        ship.body.drag = 1;
        ship.body.angularDrag = 2;
        BuoyancyObject buoyancy = ship.gameObject.AddComponent<BuoyancyObject>();
        buoyancy.body = ship.body;
        buoyancy.bounds = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(2, 2, 2));
        buoyancy.resoulition = 2;
        ship.rudder = new GameObject("Rudder").transform;
        ship.rudder.SetParent(ship.transform, false);
        ship.rudder.localPosition = new Vector3(0, 0, -2);
        ship.speed = 40;
        ship.boostSpeed = 40;
        ship.rudderForce = 0.1f;
        ship.headingMax = 30;
        // The PID works on a circle from 0 to 360, matching the 0..360 range of the y euler angle.
        ship.headingLock = new CircularPid { kp = 0.05f, kd = 0.02f, min = -1, max = 1, circleMin = 0, circleMax = 360 };

        Camera camera = Add<Camera>("Camera");
        CameraController follow = camera.gameObject.AddComponent<CameraController>();
        follow.targetTransform = ship.transform;
        follow.offset = new Vector3(0, 8, -15);
        follow.smoothing = 0.1f;
        LockFovHorizontal fov = camera.gameObject.AddComponent<LockFovHorizontal>();
        fov.cam = camera;
        fov.fov = 90;

        LevelManager level = Add<LevelManager>("Level");
        level.levelLength = levelLength;
        level.overrides = new LevelManager.PropertyOverride[0];
        level.lossScreen = AddFade("You sank");
        Add<Button>("Restart", level.lossScreen.transform).onClick.AddListener(level.RestartLevel);
        // The loss screen is built inactive. Its Restart button sits under it, so the button is
        // hidden with it.
        level.lossScreen.gameObject.SetActive(false);
        return level;
    }

    static void BuildTutorial()
    {
        BuildSea(100000, out _);
        tutorial = Add<TutorialManager>("Tutorial");
        tutorial.steeringMessage = AddFade("Steer left and right");
        tutorial.steeringThreshold = 1;
        tutorial.steeringDisplay = Add<Slider>("Steering");
        tutorial.boostMessage = AddFade("Hold up to boost");
        tutorial.boostThreshold = 1;
        tutorial.boostDisplay = Add<Slider>("Boost");
        tutorial.avoidanceMessage = AddFade("Sail past the rock");
        tutorial.avoidanceObsticle = Host.MakePrefab(new GameObject("Rock") { tag = "Obstacle" });
        tutorial.avoidanceObsticleOffset = new Vector3(0, 0, 20);
        tutorial.avoidanceObsticleDistanceThreshold = 25;
    }

    static void BuildLevel()
    {
        LevelManager level = BuildSea(150, out Ship ship);
        // Index 2 is the logbook scene registered in RegisterScenes.
        level.nextSceneIndex = 2;
        BoulderSpawner boulders = Add<BoulderSpawner>("Boulders");
        boulders.throwStartTime = 2;
        boulders.throwDelay = 3;
        boulders.accuracy = 0.5f;
        boulders.throwHeight = 5;
        boulders.sidePositions = new float[] { -1, 1 };
        boulders.sideDistance = 20;
        boulders.extraTime = 1;
        boulders.boulder = Host.MakePrefab(new GameObject("Boulder"));
        boulders.boulder.AddComponent<Rigidbody>();
        // Each override carries a start and an end value for one setter: ship speed 40 to 80,
        // accuracy 0.5 to 2, and spawn delay 3 down to 1.
        level.overrides = new[]
        {
            Override(40, 80, ship.SetSpeed),
            Override(0.5f, 2, boulders.SetAccuracy),
            Override(3, 1, boulders.SetSpawnDelay),
        };

        ObjectSpawner rocks = Add<ObjectSpawner>("Rocks");
        rocks.objects = new[] { Host.MakePrefab(new GameObject("Rock") { tag = "Obstacle" }) };
        // Columns -3..3 and rows 2..15 give 7 × 14 = 98 cells.
        rocks.spawnCount = new RectInt(-3, 2, 7, 14);
        rocks.spawnSeperation = 10;
        rocks.randomness = 0.3f;
        rocks.spawnChance = 0.1f;

        ObjectSpawner coast = Add<ObjectSpawner>("Coast");
        CoastlineSegment segment = Add<CoastlineSegment>("CoastPiece");
        segment.filter = segment.gameObject.AddComponent<MeshFilter>();
        segment.meshes = new[] { new Mesh(), new Mesh(), new Mesh() };
        coast.objects = new[] { Host.MakePrefab(segment.gameObject) };
        // One column at x = 4 with rows 0..15 gives 16 cells, each with chance 1.
        coast.spawnCount = new RectInt(4, 0, 1, 16);
        coast.spawnSeperation = 10;
        coast.spawnChance = 1;

        LogbookDataHolder holder = Add<LogbookDataHolder>("LogbookData");
        holder.asset = ScriptableObject.CreateInstance<LogbookAsset>();
        holder.asset.actions = new Logbook.LogbookAction[]
        {
            new Logbook.TextLogbookAction("Day 1. Rocks flew."),
            new Logbook.AwaitNextButtonLogbookAction(),
            new Logbook.TextLogbookAction("We sail on."),
            new Logbook.LoadSceneLogbookAction { sceneIndex = 1, buttonLabel = "Set sail" },
        };
    }

    static LevelManager.PropertyOverride Override(float startValue, float endValue, UnityAction<float> set)
    {
        // The curve runs straight from (0, 0) to (1, 1).
        var over = new LevelManager.PropertyOverride
        {
            startValue = startValue,
            endValue = endValue,
            propertyCurve = AnimationCurve.Linear(0, 0, 1, 1),
            setEvent = new LevelManager.PropertyOverride.SetPropertyEvent(),
        };
        over.setEvent.AddListener(set);
        return over;
    }

    static void BuildLogbook()
    {
        BuildTransition();
        Logbook logbook = Add<Logbook>("Logbook");
        logbook.text = Add<TextMeshProUGUI>("Text", logbook.transform);
        logbook.button = Add<Button>("Button", logbook.transform);
        logbook.buttonText = Add<TextMeshProUGUI>("Label", logbook.button.transform);
        // Status prints the button only while its object is active.
        logbook.button.gameObject.SetActive(false);
    }
}
