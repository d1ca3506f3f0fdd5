// A test for each thing the game does, through the scenes that play/ builds, then the rules they rest on.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    readonly List<string> lines = new();

    /// <summary>
    /// xUnit builds a new instance for each test, so this resets the static engine state the last
    /// test left: output goes to this test's lines, quitting and steps start over, and the fixed
    /// seed makes the computer player's random choices repeat.
    /// </summary>
    public GameTests()
    {
        Program.Register();
        Engine.Output = lines.Add;
        Engine.quitting = false;
        Engine.steps = 0;
        MenuScript.menuAI = true;
        UnityEngine.Random.InitState(1);
    }

    static void Step(int n = 1)
    {
        for (; n > 0; n--) Engine.Step();
    }

    /// <summary>
    /// Words given together land in one step: a key goes to Engine.pressed, which Step swaps into
    /// the keys Input reads during that step only, and a button word acts at once, before the step.
    /// </summary>
    static void Take(params string[] words)
    {
        foreach (var word in words) Program.Take(word);
        Step();
    }

    /// <summary>
    /// Load builds the scene at once, but Start methods run only in the next step, so the one step
    /// here lets the scene begin; steps is not reset, so game time carries on from earlier loads.
    /// </summary>
    static GameManager War(bool ai = true)
    {
        MenuScript.menuAI = ai;
        Engine.Load("War");
        Step();
        return Program.manager;
    }

    static Factory Of(GameObject factory) => factory.GetComponent<Factory>();

    // Gives a side its resource and a pile of trash at its factory, as the factory throws them.
    static void Give(Spawner spawner, float resource, int trash)
    {
        // Sets the resource directly, then copies the trash prefab at the factory and hands it
        // both factories, as Unit.death does for dropped trash; the step lets the copies start.
        spawner.currentValue = resource;
        var factory = Of(spawner.factory);
        for (int i = 0; i < trash; i++)
            UnityEngine.Object.Instantiate(factory.trashObject, factory.transform.position, Quaternion.identity)
                .GetComponent<Trash>().setfactories(factory.gameManager.factoryA, factory.gameManager.factoryB);
        Step();
    }

    [Fact]
    public void MenuChoiceHoldsInWar()
    {
        Engine.Load("Menu");
        Take("setAIFalse");
        Take("PlayGame");
        // PlayGame's LoadScene only sets Engine.loading, which Step turns into a Load at its end,
        // so this is the first step in which the War scene's behaviours start.
        Step();
        var b = Program.manager.spawnerB;
        Give(b, 5, 1);
        Take("g");
        Assert.Equal(1, b.transform.childCount);
    }

    [Fact]
    public void PlayOpensWar()
    {
        Engine.Load("Menu");
        Take("PlayGame");
        Assert.Equal("[scene] War", lines.Last(l => l.StartsWith("[scene]")));
    }

    [Fact]
    public void QuitLogsAndEnds()
    {
        Engine.Load("Menu");
        Take("QuitGame");
        Assert.Contains("Quit", lines);
        Assert.True(Engine.quitting);
    }

    [Fact]
    public void AuthorLinks()
    {
        Engine.Load("Menu");
        Take("info_norratra", "info_jalvevo", "info_ixmelix");
        Assert.Equal(new[] { "[url] http://www.author-one.example", "[url] https://github.com/example-author-two",
            "[url] https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID" }, lines.Where(l => l.StartsWith("[url]")));
    }

    [Fact]
    public void ResourceGrowsToMaximumAndLightsIcons()
    {
        var a = War().spawnerA;
        Assert.Equal(a.gray, a.icon1.material);
        Step(700);
        Assert.Equal(a.currentValue / a.maxValue, a.slider.value);
        var full = a.currentValue;
        Assert.True(full >= a.maxValue);
        Step();
        Assert.Equal(full, a.currentValue);
        Assert.All(new[] { a.icon1, a.icon2, a.icon3, a.icon4, a.icon5 }, icon => Assert.Equal(a.team, icon.material));
    }

    [Fact]
    public void CannonIconLitOnlyAboveFive()
    {
        var a = War().spawnerA;
        a.maxValue = a.currentValue = 5;
        Step();
        Assert.Equal(a.team, a.icon4.material);
        Assert.Equal(a.gray, a.icon5.material);
        Take("5");
        Assert.Equal(5, a.currentValue);
    }

    [Fact]
    public void FactoryThrowsTrashAndLoses()
    {
        var factory = Of(War(ai: false).factoryA);
        // War already ran one step, so the first trash is expected between steps 496 and 526,
        // about ten seconds of game time, and the second between steps 996 and 1026.
        Step(495);
        Assert.Equal("0", factory.number.text);
        Step(30);
        Assert.Equal("1", factory.number.text);
        Step(470);
        Assert.Equal("1", factory.number.text);
        Step(30);
        Assert.Equal("2", factory.number.text);
        Assert.False(factory.lost);
        factory.threshold = 1;
        Step();
        Assert.True(factory.lost);
    }

    [Fact]
    public void TrashJoinsTheNearerPile()
    {
        var m = War();
        Give(m.spawnerA, 0, 1);
        var trash = m.factoryA.transform.First();
        Assert.Equal(trash.GetComponent<Trash>().teamA, trash.GetComponent<Renderer>().material);
        // Moving the trash onto factory B's position makes B the nearer pile; the step is expected
        // to move it into B's pile and recolour it for team B.
        trash.position = m.factoryB.transform.position;
        Step();
        Assert.Equal(m.factoryB.transform, trash.parent);
        Assert.Equal(trash.GetComponent<Trash>().teamB, trash.GetComponent<Renderer>().material);
        Assert.Equal(0, m.factoryA.transform.childCount);
    }

    [Fact]
    public void KeysSpawnUnitsForResourceAndTrash()
    {
        var a = War().spawnerA;
        Give(a, 9, 6);
        var pile = a.factory.transform;
        foreach (var (key, cost) in new[] { ("1", 1), ("2", 2), ("3", 3) })
        {
            var (resource, trash, units) = (a.currentValue, pile.childCount, a.transform.childCount);
            Take(key);
            // Take runs a step after the key, so the expected resource also adds back rateValue /
            // 60 for that step.
            Assert.Equal(resource - cost + a.rateValue / 60, a.currentValue, 3);
            Assert.Equal(trash - cost, pile.childCount);
            Assert.Equal(units + 1, a.transform.childCount);
        }
        Assert.Equal(new[] { 1, 2, 3 }, a.transform.Select(u => u.GetComponent<Unit>().health));
    }

    [Fact]
    public void SpawnRefusedForResourceOrTrash()
    {
        var a = War().spawnerA;
        Give(a, 0, 1);
        a.maxValue = a.currentValue = 1;
        Take("1");
        Assert.Equal((0, 1, false), (a.transform.childCount, a.factory.transform.childCount, a.error.activeSelf));
        a.maxValue = a.currentValue = 10;
        Take("2");
        // Unit 2 costs two trash, so with one in the pile the spawn is refused, the error shows
        // and the resource stays at 10.
        Assert.Equal((0, 1, true, 10f), (a.transform.childCount, a.factory.transform.childCount, a.error.activeSelf, a.currentValue));
        Assert.Single(lines, "[sound] error");
        // The error's state sends Dead at 1 s, 50 steps after it shows, so by 60 steps the error
        // is expected hidden.
        Step(60);
        Assert.False(a.error.activeSelf);
    }

    [Fact]
    public void LaserKillsAUnitThatDropsItsTrash()
    {
        var m = War(ai: false);
        Give(m.spawnerA, 10, 3);
        Give(m.spawnerB, 10, 1);
        // Key 3 sends A's unit 3 (health 3, carrying 3 trash) and g sends B's unit 1 (health 1,
        // carrying 1); the loop waits at most 200 steps for the lasers to meet.
        Take("3", "g");
        var (a, b) = (m.spawnerA.GetComponentInChildren<Unit>(), m.spawnerB.GetComponentInChildren<Unit>());
        var beam = a.GetComponentInChildren<Laser>().GetComponent<SpriteRenderer>();
        for (int i = 0; i < 200 && b.health > 0; i++) Step();
        // Each hit does damage 1, so B's unit falls to 0 and A's is expected to have lost one
        // point, from 3 to 2.
        Assert.Equal((0, 2), (b.health, a.health));
        Assert.True(beam.enabled);
        Assert.Contains("[sound] pew", lines);
        Step(2);
        Assert.Equal(b.GetComponent<Life>().dead, b.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(0, m.factoryA.transform.childCount + m.factoryB.transform.childCount);
        // The dead state lasts 0.5 s, 25 steps, before death() drops the unit's one trash, so
        // after 30 steps B's unit is gone and its trash has joined a pile.
        Step(30);
        Assert.Equal(0, m.spawnerB.transform.childCount);
        Assert.Equal(1, m.factoryA.transform.childCount + m.factoryB.transform.childCount);
        Assert.False(beam.enabled);
    }

    [Fact]
    public void UnitDiesAtTheEnemyFinish()
    {
        var m = War();
        Give(m.spawnerA, 10, 2);
        Take("2");
        // A unit moves 0.05 a step; from near x = -6, its 1-wide box overlaps the 1-wide finish at
        // x = 11 once past x = 10, after about 320 steps, and the 0.5 s dead state adds 25, inside
        // the 380 waited; its 2 trash join B's nearer pile.
        Step(380);
        Assert.Equal(0, m.spawnerA.transform.childCount);
        Assert.Equal(2, m.factoryB.transform.childCount);
    }

    [Fact]
    public void DroneFliesBobbingAndDropsItsTrash()
    {
        var m = War();
        Give(m.spawnerA, 10, 1);
        Take("4");
        var drone = m.spawnerA.GetComponentInChildren<Drone>().transform;
        Assert.Equal((-6f, 6.7f), (drone.position.x, drone.position.y));
        // At 0.08 a step, 50 steps carry the drone from x = -6 to about -2, past the -3 checked.
        Step(50);
        Assert.True(drone.position.x > -3 && drone.position.y > 6.7f);
        Step(200);
        Assert.Equal(0, m.spawnerA.transform.childCount);
        Assert.Equal(1, m.factoryB.transform.childCount);
        // On trash it dies where it is.
        Give(m.spawnerA, 10, 1);
        Take("4");
        drone = m.spawnerA.GetComponentInChildren<Drone>().transform;
        Give(m.spawnerB, 0, 1);
        // The 0.5-wide trash set half a unit aside overlaps the drone's 1-wide trigger, since 2 ×
        // 0.5 < 0.5 + 1.
        m.factoryB.transform.First().position = drone.position + new Vector3(0.5f, 0, 0);
        Step(2);
        Assert.Equal(0, m.spawnerA.transform.childCount);
    }

    [Fact]
    public void CannonThrowsFiveTrashAlongItsAim()
    {
        var a = War().spawnerA;
        Give(a, 10, 5);
        var barrel = a.unit5.GetComponentInChildren<Animator>();
        Take("5");
        var aim = barrel.transform.rotation.eulerAngles.z / Mathf.Rad2Deg;
        Assert.Equal(5, a.currentValue);
        Assert.Contains("[sound] cannon", lines);
        Assert.True(barrel.GetBool("shoot"));
        Step();
        var thrown = a.factory.transform.Select(t => t.GetComponent<Rigidbody2D>().velocity).ToList();
        Assert.Equal(5, thrown.Count);
        Assert.All(thrown, v => Assert.Equal(15 * MathF.Cos(aim), v.x, 3));
        // The shoot state lasts 0.5 s, 25 steps, so after 30 more its end has passed and its done
        // behaviour has run.
        Step(30);
        Assert.False(barrel.GetBool("shoot"));
    }

    [Fact]
    public void ComputerPlaysBInSinglePlayer()
    {
        var b = War().spawnerB;
        Give(b, 10, 20);
        Take("g", "h", "j", "k", "l");
        Assert.Equal((0, 20), (b.transform.childCount, b.factory.transform.childCount));
        var actions = new List<long>();
        // Each drop in B's resource in the first 100 steps counts as one move of the computer; the
        // fixed seed keeps those steps within the ranges checked.
        for (var last = b.currentValue; Engine.steps < 100; last = b.currentValue)
        {
            Step();
            if (b.currentValue < last) actions.Add(Engine.steps);
        }
        Assert.Equal(2, actions.Count);
        Assert.InRange(actions[0], 10, 12);
        Assert.InRange(actions[1] - actions[0], 75, 78);
    }

    [Fact]
    public void MusicTurnsHypeAfterThreeLengths()
    {
        War();
        Assert.Contains("[sound] normal", lines);
        // The normal clip is 20 s long, so three lengths are 60 s, or 3000 steps; counting War's
        // first step, 2991 steps stay below that and 3011 pass it.
        Step(2990);
        Assert.DoesNotContain("[sound] hype", lines);
        Step(20);
        Assert.Contains("[sound] hype", lines);
    }

    [Fact]
    public void LosingEndsTheWar()
    {
        var m = War();
        Give(m.spawnerA, 10, 1);
        Take("1");
        Of(m.factoryA).threshold = 0;
        Step();
        Assert.Equal(new[] { "Factory A lost!", "[music stopped] normal", "[sound] end" }, lines.TakeLast(3));
        Assert.Equal(m.redWon, m.victory.GetComponent<Image>().sprite);
        Assert.Equal((1, true, false), (m.spawnerA.transform.childCount, m.resA.activeSelf, m.victory.activeSelf));
        Step();
        Assert.Equal((0, false, false, true), (m.spawnerA.transform.childCount, m.resA.activeSelf, m.resB.activeSelf, m.victory.activeSelf));
        Give(m.spawnerA, 10, 1);
        Take("1");
        Assert.Equal(0, m.spawnerA.transform.childCount);
    }

    [Fact]
    public void VictoryShowsTheWinner()
    {
        var m = War();
        Of(m.factoryB).threshold = 0;
        Step();
        Assert.Equal(m.blueWon, m.victory.GetComponent<Image>().sprite);
        m = War();
        Of(m.factoryA).threshold = Of(m.factoryB).threshold = 0;
        Step();
        Assert.Equal(m.redWon, m.victory.GetComponent<Image>().sprite);
    }

    [Fact]
    public void VictoryPanelButtons()
    {
        var m = War();
        Of(m.factoryA).threshold = 0;
        Step(2);
        // The button acts at once, without a step, while the panel is still shown.
        Program.Take("deactivate");
        Assert.False(m.victory.activeSelf);
        Step();
        Take("Restart");
        Assert.Equal(2, lines.Count(l => l == "[scene] War"));
        Step();
        Of(Program.manager.factoryA).threshold = 0;
        Step(2);
        Take("back");
        Assert.Equal("[scene] Menu", lines.Last(l => l.StartsWith("[scene]")));
    }

    [Fact]
    public void EscapeEnds()
    {
        War();
        // The word escape matches KeyCode.Escape because Input.GetKey looks up the key's name in
        // lower case.
        Take("escape");
        Assert.True(Engine.quitting);
    }
}
