// The start program: does the Unity host's part with the stand-in engine of stubs/. It builds the
// Menu and War scenes in code from the classes of src/, with blank named placeholders for art and
// sound, and runs them 50 steps a second from words typed on standard input.
using System.Collections.Concurrent;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Word-to-click table for the screen shown; each scene builder clears it, and a later Buttons
    /// call with the same word replaces the earlier entry.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new();
    /// <summary>
    /// Builds the status line; it is null on the menu, so nothing is printed there, and War sets
    /// it.
    /// </summary>
    static Func<string> status;
    public static GameManager manager;

    static void Main()
    {
        Register();
        // Standard input is read on a background thread so the step loop never blocks on it; words
        // reach the loop through this queue.
        var words = new ConcurrentQueue<string>();
        var ended = false;
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
                foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) words.Enqueue(word);
            ended = true;
        }) { IsBackground = true }.Start();
        Engine.Load("Menu");
        var clock = Stopwatch.StartNew();
        // Stops when Application.Quit has set quitting, or when input has ended and every queued
        // word has been taken, as at the end of piped input.
        while (!Engine.quitting && !(ended && words.IsEmpty))
        {
            while (words.TryDequeue(out var word)) Take(word);
            Engine.Step();
            // Step has just raised steps, so a status line comes once every 50 steps, one second
            // of game time.
            if (Engine.steps % 50 == 0 && status != null) Engine.Output(status());
            // Step n is due n × 20 ms after start: after 100 steps at 1900 ms elapsed it sleeps
            // 100 ms, and a loop running late gets 0 and steps on at once to catch up.
            Thread.Sleep((int)Math.Max(0, Engine.steps * 20 - clock.ElapsedMilliseconds));
        }
    }

    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["War"] = War;
    }

    // A word clicks a button of the screen shown, or else presses a key for the next step.
    public static void Take(string word)
    {
        // A word that names a button is never a key: 1 has no button, so it goes to Engine.Press
        // and counts as pressed only during the next step.
        if (buttons.TryGetValue(word, out var click)) click();
        else Engine.Press(word);
    }

    static void Buttons(GameObject panel, GameObject target, params string[] methods)
    {
        // The panel is checked at click time, so the War buttons are listed from the start but do
        // nothing until the victory panel is active; the message reaches every behaviour on the
        // target.
        foreach (var method in methods) buttons[method] = () => { if (panel.activeSelf) target.SendMessage(method); };
    }

    static void Menu()
    {
        buttons.Clear();
        status = null;
        var menu = new GameObject("menu");
        menu.AddComponent<MenuScript>();
        Buttons(menu, menu, "setAITrue", "setAIFalse", "PlayGame", "QuitGame", "info_norratra", "info_jalvevo", "info_ixmelix");
        Engine.Output("[buttons] " + string.Join(" ", buttons.Keys));
    }

    static void War()
    {
        buttons.Clear();
        // Made first because Side reads the manager from this static field while it wires the
        // factories, spawners and cannons.
        manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.gameObject.AddComponent<AudioSource>();
        manager.normal = new AudioClip("normal", 20);
        manager.hype = new AudioClip("hype", 20);
        manager.end = new AudioClip("end", 3);
        manager.blueWon = new Sprite("blueWon");
        manager.redWon = new Sprite("redWon");
        var victory = manager.victory = new GameObject("victory");
        victory.AddComponent<Image>();
        var complete = victory.AddComponent<LevelComplete>();
        complete.gameManager = manager;
        complete.owner = victory;
        // Built hidden; the Restart, deactivate and back buttons act only while it is active.
        victory.SetActive(false);
        // Finish walls at x = -11 and 11, 1 wide and 40 tall; they are triggers because Physics
        // only sends OnTriggerEnter2D for a pair where at least one box is a trigger.
        foreach (var x in new[] { -11f, 11f })
        {
            var finish = Make("Finish", x, 0);
            finish.tag = "Finish";
            var end = finish.AddComponent<Collider2D>();
            end.isTrigger = true;
            end.size = new Vector2(1, 40);
        }
        // Taken out of the running scene, so the prefab itself never steps; only the copies made
        // by Instantiate run.
        var trash = Engine.Prefab(new GameObject("trash") { tag = "Trash" });
        var trashScript = trash.AddComponent<Trash>();
        trashScript.teamA = new Material("blue");
        trashScript.teamB = new Material("red");
        // The body makes each copy fall and rest on the floor y = 0 in Engine.Physics.
        trash.AddComponent<Rigidbody2D>();
        trash.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
        trash.AddComponent<SpriteRenderer>();
        var gray = new Material("gray");
        (manager.factoryA, manager.spawnerA, manager.resA) = Side(true, trash, gray, trashScript.teamA);
        (manager.factoryB, manager.spawnerB, manager.resB) = Side(false, trash, gray, trashScript.teamB);
        Buttons(victory, victory, "Restart", "deactivate");
        Buttons(victory, manager.gameObject, "back");
        Engine.Output("[keys] A: 1 2 3 4 5; B (two-player): g h j k l; escape quits");
        Engine.Output("[buttons] once the victory panel shows: " + string.Join(" ", buttons.Keys));
        // Gives a line such as A pile 2 resource 50% icons 12--- units 1 | B ..., the percent
        // written in the current culture's format, with the winner's sprite name added while the
        // victory panel shows.
        status = () => "A " + Show(manager.factoryA, manager.spawnerA) + " | B " + Show(manager.factoryB, manager.spawnerB)
            + (victory.activeSelf ? " | victory: " + victory.GetComponent<Image>().sprite.name : "");
    }

    static string Show(GameObject factory, Spawner spawner)
    {
        // An icon shows as its digit when its material is the team colour and as - otherwise, so
        // the first two lit give 12---; units counts the spawner's children.
        var icons = new[] { spawner.icon1, spawner.icon2, spawner.icon3, spawner.icon4, spawner.icon5 };
        return $"pile {factory.GetComponent<Factory>().number.text} resource {spawner.slider.value:P0} icons "
            + string.Concat(icons.Select((icon, i) => icon.material == spawner.team ? (char)('1' + i) : '-'))
            + $" units {spawner.transform.childCount}" + (spawner.error.activeSelf ? " ERROR" : "");
    }

    /// <summary>
    /// x and y are world coordinates even under a parent, because the position setter subtracts the
    /// parent's position.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        var made = new GameObject(name);
        if (parent != null) made.transform.SetParent(parent.transform);
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }

    // Team A stands on the left and sends its units right; team B the mirror image.
    static (GameObject, Spawner, GameObject) Side(bool teamA, GameObject trash, Material gray, Material color)
    {
        // dir is 1 for A and -1 for B, so A's factory stands at x = -8, its spawner at -6 and its
        // cannon at -7, and B's at 8, 6 and 7.
        float dir = teamA ? 1 : -1;
        string side = teamA ? "A" : "B", team = "Team" + side, enemy = teamA ? "TeamB" : "TeamA";
        var factory = Make("factory" + side, -8 * dir, 0).AddComponent<Factory>();
        factory.gameManager = manager;
        factory.trashObject = trash;
        factory.thorwDirection = new Vector2(-dir, 1);
        factory.number = Make("number" + side, -8 * dir, 5).AddComponent<TextMeshProUGUI>();

        var spawner = Make("spawner" + side, -6 * dir, 0).AddComponent<Spawner>();
        spawner.gameManager = manager;
        spawner.factory = factory.gameObject;
        var pew = new AudioClip("pew", 0.3f);
        spawner.unit1 = UnitPrefab(1, team, enemy, dir, trash, pew);
        spawner.unit2 = UnitPrefab(2, team, enemy, dir, trash, pew);
        spawner.unit3 = UnitPrefab(3, team, enemy, dir, trash, pew);
        var drone = Engine.Prefab(new GameObject(team + " drone") { tag = team });
        drone.AddComponent<Collider2D>().isTrigger = true;
        var flyer = drone.AddComponent<Drone>();
        flyer.trashObject = trash;
        flyer.speed = 0.08f * dir;
        flyer.boxCount = 1;
        flyer.amplitude = 0.01f;
        spawner.unit4 = drone;

        // Unlike units 1 to 4, which are prefabs, unit 5 is this live cannon object in the scene.
        spawner.unit5 = Make("cannon" + side, -7 * dir, 1);
        var barrel = Make("barrel", -7 * dir, 1, spawner.unit5);
        var shooting = barrel.AddComponent<Shooting>();
        shooting.gameManager = manager;
        shooting.trashObject = trash;
        shooting.teamA = teamA;
        shooting.pew = new AudioClip("cannon", 0.5f);
        // The shoot state plays while the barrel's shoot bool is set and lasts 0.5 s, 25 steps; at
        // its end the done behaviour's OnStateExit runs.
        barrel.AddComponent<Animator>().states.Add(new Animator.State("shoot", 0.5f, new done()));

        // The resource panel, returned as the manager's resA or resB; the slider and the five
        // icons sit inside it, the icons stacked at one point.
        var panel = Make("res" + side, -6 * dir, 8);
        spawner.slider = Make("slider", -6 * dir, 8, panel).AddComponent<Slider>();
        spawner.icon1 = Make("icon1", -6 * dir, 7, panel).AddComponent<SpriteRenderer>();
        spawner.icon2 = Make("icon2", -6 * dir, 7, panel).AddComponent<SpriteRenderer>();
        spawner.icon3 = Make("icon3", -6 * dir, 7, panel).AddComponent<SpriteRenderer>();
        spawner.icon4 = Make("icon4", -6 * dir, 7, panel).AddComponent<SpriteRenderer>();
        spawner.icon5 = Make("icon5", -6 * dir, 7, panel).AddComponent<SpriteRenderer>();
        spawner.gray = gray;
        spawner.team = color;
        spawner.rateValue = 1;
        spawner.maxValue = 10;
        spawner.sound = new AudioClip("spawn", 0.5f);

        spawner.error = Make("error" + side, -6 * dir, 3);
        spawner.error.AddComponent<Error>().errorSound = new AudioClip("error", 0.5f);
        // A state with no bool plays each time the error object is activated: PlaySound is sent at
        // 0 s and Dead at 1 s, 50 steps in.
        spawner.error.AddComponent<Animator>().states.Add(new Animator.State(null, 1) { events = new[] { (0f, "PlaySound"), (1f, "Dead") } });
        spawner.error.SetActive(false);
        return (factory.gameObject, spawner, panel);
    }

    // A unit carries the trash it cost; unit 1 to unit 3 grow in health. Its laser is a child in front.
    static GameObject UnitPrefab(int n, string team, string enemy, float dir, GameObject trash, AudioClip pew)
    {
        // n sets both health and the trash carried: unit 1 has health 1 and drops 1 trash, unit 3
        // has health 3 and drops 3.
        var unit = Engine.Prefab(new GameObject(team + " unit" + n) { tag = team });
        unit.AddComponent<Collider2D>();
        unit.AddComponent<SpriteRenderer>();
        var life = unit.AddComponent<Life>();
        life.alive = new Sprite("unit" + n);
        life.dead = new Sprite("unit" + n + " dead");
        unit.AddComponent<Animator>().states.Add(new Animator.State("dead", 0.5f, new Death()));
        var walker = unit.AddComponent<Unit>();
        // Unit adds speed to x every physics step, so 0.05 × 50 = 2.5 a second, to the right for
        // A.
        walker.speed = 0.05f * dir;
        walker.health = n;
        walker.boxCount = n;
        walker.trashObject = trash;
        // The prefab stands at the origin, so the laser's local offset is (dir, 0) and each copy
        // carries it one unit ahead of itself.
        var beam = Make("laser", dir, 0, unit);
        beam.AddComponent<Collider2D>().isTrigger = true;
        beam.AddComponent<SpriteRenderer>().enabled = false;
        var laser = beam.AddComponent<Laser>();
        laser.targetTag = enemy;
        laser.damage = 1;
        laser.speed = 0.2f;
        laser.pew = pew;
        return unit;
    }
}
