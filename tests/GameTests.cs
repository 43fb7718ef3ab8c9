using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps static singletons and events
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example scene as a player does: clicks on islands and presses on buttons.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from a newly built and played
    /// scene.
    /// </summary>
    public GameTests()
    {
        ExampleScene.Build();
        Player.Play();
    }

    public void Dispose()
    {
        // Destroys every object and clears Player's pending Awake, Start and coroutine lists, so
        // nothing from this test runs in the next one.
        Player.Unload();
    }

    static LevelManager Level { get { return LevelManager.instance; } }
    static BoatNavigator Boat { get { return LevelManager.instance.m_BoatNavigator; } }
    /// <summary>
    /// Rebuilt on every read, so two reads around a Press can differ.
    /// </summary>
    static List<string> Screen { get { return Player.Screen(); } }

    static Location Role(IslandType islandType)
    {
        return LocationManager.instance.FindIslandOfType(islandType);
    }

    // Positions 3 to 8 are the story islands: 4 is Viper's Tail, 8 Sailor's End
    static Island Story(int position)
    {
        return LocationManager.instance.m_IslandList[position];
    }

    /// <summary>
    /// Matches any part of a line, unlike Assert.Contains on Screen, which needs the whole line to
    /// be equal.
    /// </summary>
    static bool Shows(string text)
    {
        return Screen.Any(line => line.Contains(text));
    }

    static void ToMap(bool guardians = false)
    {
        // 5 seconds is 300 frames, enough for the intro to reach its Start button.
        Player.Run(5f);
        Press("Start", "Continue");
        if (!guardians)
        {
            // Clears every route's guardian so that later sails are charged only by distance
            // unless a test asks for guardians.
            foreach (Connection connection in UnityEngine.Object.FindObjectsOfType<Connection>())
            {
                connection.m_ConnectionType = ConnectionType.Nothing;
            }
        }
    }

    static void Sail(Location location)
    {
        // Player.Click only sends OnMouseUp when the object has an enabled collider, so a location
        // without one is ignored.
        Player.Click(location.gameObject);
        // 240 frames, so the trip's coroutines can finish before the test checks the boat and the
        // screen.
        Player.Run(4f);
    }

    static void Press(params string[] names)
    {
        foreach (string name in names)
        {
            // Fails on the first button that is hidden or greyed out, and the assert message is
            // that button's name.
            Assert.True(Player.Press(name), name);
        }
    }

    // Leaves the popup with no days left for any trip
    static void Fail(string button)
    {
        // With no days left, pressing the button leaves no trip affordable.
        Level.m_CurrentDaysRemaining = 0;
        Press(button);
    }

    static Transform Marker(string name)
    {
        // Single throws unless exactly one transform has the name with "(Clone)" appended.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Single(marker => marker.name == name + "(Clone)");
    }

    [Fact]
    public void StartFadesInTheTitleAndShowsTheIntroAndHud()
    {
        Player.Run(Time.deltaTime);
        Assert.True(Shows("Your days of fighting and pillaging are at an end"));
        Assert.DoesNotContain("Buried Treasure", Screen);

        // One second is 60 frames; by then the title text has faded in but the Start button is
        // still hidden.
        Player.Run(1f);
        Assert.Contains("Buried Treasure", Screen);
        Assert.DoesNotContain("[Start]", Screen);

        Player.Run(3.5f);
        Assert.Contains("[Start]", Screen);
        Assert.Contains("Days left: 40", Screen);
        Assert.Contains("Gold: 100", Screen);
    }

    [Fact]
    public void SailingChargesDaysByDistanceAndOpensThePopup()
    {
        ToMap();
        Island island = Story(3);
        float distance = Vector3.Distance(Boat.transform.position, island.m_BoatMarker.position);

        Sail(island);

        // Worked example: a distance of 7 costs ceil(3.5) = 4 days, leaving 36.
        Assert.Equal(40 - Mathf.CeilToInt(distance * 0.5f), Level.m_CurrentDaysRemaining);
        Assert.Same(island, Boat.m_CurrentLocation);
        Assert.Equal(island.m_BoatMarker.position, Boat.transform.position);
        Assert.Contains(island.m_LocationName, Screen);
        Assert.Equal(Level.m_CamZoomLandingAtIsland, Camera.main.orthographicSize);

        Press("No");
        Assert.Equal(Level.m_CamZoomDefault, Camera.main.orthographicSize);
        int days = Level.m_CurrentDaysRemaining;
        // Sailing to the island the boat is already at costs no days and does not reopen its
        // popup.
        Sail(island);
        Assert.Equal(days, Level.m_CurrentDaysRemaining);
        Assert.DoesNotContain(island.m_LocationName, Screen);

        // A trip longer than the days left is refused
        Level.m_CurrentDaysRemaining = 1;
        Sail(Story(4));
        // With 1 day left the trip to a farther island is refused and the boat stays where it was.
        Assert.Same(island, Boat.m_CurrentLocation);
    }

    [Fact]
    public void GuardiansRefuseChargeOrSinkTheTrip()
    {
        ToMap(guardians: true);
        Connection[] routes = UnityEngine.Object.FindObjectsOfType<Connection>();
        // Single throws unless the scene has exactly one route guarded by pirates, and the same
        // holds for the storm and the monster below.
        Connection pirates = routes.Single(route => route.m_ConnectionType == ConnectionType.Pirates);
        Connection storm = routes.Single(route => route.m_ConnectionType == ConnectionType.StormCloud);
        Connection monster = routes.Single(route => route.m_ConnectionType == ConnectionType.SeaMonster);

        // The pirates turn the boat back at LocationA and no days are charged.
        Sail(pirates.m_LocationB);
        Assert.Same(pirates.m_LocationA, Boat.m_CurrentLocation);
        Assert.Equal(40, Level.m_CurrentDaysRemaining);

        int cost = Boat.GetBaseCostToSailToLocation(storm.m_LocationB);
        Sail(storm.m_LocationB);
        // A storm charges the base sailing cost plus its own extra days.
        Assert.Equal(40 - cost - storm.m_CostToGetPastDays, Level.m_CurrentDaysRemaining);

        Press("No");
        Sail(monster.m_LocationA);
        Press("No");
        Sail(monster.m_LocationB);
        Assert.True(Shows("The giant Kraken takes no interest in devouring your ship"));
        Assert.Contains("[Try again]", Screen);
    }

    [Fact]
    public void TakingAnOfferPaysAndContinueGivesTheResult()
    {
        ToMap();
        Island viper = Story(4);
        Island hermit = Story(8);

        Sail(viper);
        Assert.Contains("Too dear (150 gold)", Screen);
        Assert.Contains("[Yes] (greyed out)", Screen);
        // Player.Press returns false rather than throwing, because the greyed-out Yes is not
        // interactable.
        Assert.False(Player.Press("Yes"));
        Press("No");

        Sail(hermit);
        int days = Level.m_CurrentDaysRemaining;
        Press("Yes");
        // The hermit's offer takes 5 days and, after Continue, adds 300 gold: 100 + 300 = 400.
        Assert.Equal(days - 5, Level.m_CurrentDaysRemaining);
        Assert.True(Shows("The hermit was hoarding a pile of gold"));
        Assert.Contains("+300 Gold", Screen);
        Press("Continue");
        Assert.Equal(400, Level.m_CurrentGold);

        Sail(viper);
        Press("Yes");
        // Now the 150 gold offer is affordable: 400 - 150 = 250.
        Assert.Equal(250, Level.m_CurrentGold);
        Press("Continue");

        Sail(hermit);
        Assert.Contains("Already searched", Screen);
    }

    [Fact]
    public void DecliningFreesTheBoatOrEndsAVoyageWithNoDaysLeft()
    {
        ToMap();
        Sail(Story(3));
        Press("No");
        Sail(Story(5));
        Assert.Same(Story(5), Boat.m_CurrentLocation);

        // Declining with zero days left ends the voyage instead of freeing the boat.
        Fail("No");
        Assert.True(Shows("With only a few days of food left to stay alive"));
        Assert.Contains("[Try again]", Screen);
    }

    [Fact]
    public void HintsSpawnTheKeyThenTheShovelThenTheTreasureMarker()
    {
        ToMap();
        // Raises gold from 100 to 200, so Viper's Tail's 150 gold offer can be taken.
        Level.EarnOrTakeGold(100);
        Island viper = Story(4);
        Vector3 offset = new Vector3(0.95f, 0.41f, -2.52f);

        Sail(viper);
        Press("Yes", "Continue");
        // Each marker is spawned at its island's boat marker shifted by the same fixed offset.
        Assert.Equal(Role(IslandType.Key).m_BoatMarker.position + offset, Marker("KeyMarker").position);

        Level.m_HasKey = true;
        viper.m_ResultDays = 999;
        // Calls DoContinue directly, so the later hints are checked without sailing back.
        viper.DoContinue();
        Assert.Equal(Role(IslandType.SecondKey).m_BoatMarker.position + offset, Marker("SecondKeyMarker").position);

        Level.m_HasSecondKey = true;
        viper.m_ResultDays = 999;
        viper.DoContinue();
        Assert.Equal(Role(IslandType.Treasure).m_BoatMarker.position + offset, Marker("TreasureMarker").position);
    }

    [Fact]
    public void KeyShovelTombDigAndOpeningFindTheTreasure()
    {
        ToMap();
        Sail(Role(IslandType.Key));
        Press("Yes", "Continue");
        Sail(Role(IslandType.SecondKey));
        Press("Yes", "Continue");

        // The treasure island walks through the forest, the tomb, the dig and the chest in that
        // order, and each Yes is followed by Continue.
        Sail(Role(IslandType.Treasure));
        Assert.Contains("Continue into forest?", Screen);
        Press("Yes");
        Assert.True(Shows("You come across a tomb"));
        Press("Continue");
        Assert.Contains("Dig out the chest?", Screen);
        Press("Yes", "Continue");
        Assert.Contains("Use key to open the chest?", Screen);
        Press("Yes", "Continue");

        Assert.True(Shows("The jewels sparkle brightly"));
        Assert.Contains("The End", Screen);
        // No line starts with "[", meaning no button is left on the final screen.
        Assert.DoesNotContain(Screen, line => line.StartsWith("["));
    }

    [Fact]
    public void TryAgainStartsTheNextVoyageUntilTheLast()
    {
        ToMap();
        // Sum of base sailing costs to every location, kept to compare with the costs after the
        // restart.
        int firstCosts = LocationManager.instance.m_Locations.Sum(Boat.GetBaseCostToSailToLocation);
        Island hermit = Story(8);
        Sail(hermit);
        Press("Yes");
        Fail("Continue");
        Press("Try again");

        // Try again starts a second voyage with the days and gold reset and the boat at location
        // id -1, away from every island.
        Assert.Equal(2, Level.m_PlaythroughNum);
        Assert.Equal(40, Level.m_CurrentDaysRemaining);
        Assert.Equal(100, Level.m_CurrentGold);
        Assert.Equal(-1, Boat.m_CurrentLocation.m_LocationId);
        Assert.True(Shows("(Sailing now takes more time)"));
        // Each new voyage makes sailing dearer, so the same sum must now be larger.
        Assert.True(LocationManager.instance.m_Locations.Sum(Boat.GetBaseCostToSailToLocation) > firstCosts);
        Press("Continue");
        Sail(hermit);
        Assert.True(Shows("The hermit greets you, you returned after all these years"));

        Fail("No");
        Press("Try again");
        Assert.True(Shows("The days are long and cruel"));
        Press("Continue");
        Sail(hermit);
        Fail("No");
        // Each failure from then on ends with a different text, and the last Try again ends the
        // game with no buttons left.
        Assert.True(Shows("With your only resources wearing thin"));

        Press("Try again");
        Assert.True(Shows("Before the time comes to venture out once more"));
        Assert.Contains("The End", Screen);
        Assert.DoesNotContain(Screen, line => line.StartsWith("["));
    }

    [Fact]
    public void FullScreenPanelsFadeAmbienceOutAndMusicIn()
    {
        // Takes the first and third AudioSource that FindObjectsOfType returns as music and
        // ambience.
        AudioSource[] sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
        AudioSource music = sources[0];
        AudioSource ambience = sources[2];
        ToMap();
        Player.Run(4f);
        Assert.True(ambience.isPlaying);
        Assert.Equal(1f, ambience.volume);

        // After 55 more seconds the music is still not playing while the player stays on the map.
        Player.Run(55f);
        Assert.False(music.isPlaying);

        Sail(Story(3));
        Fail("No");
        // The failure panel covers the screen, so after 4 seconds the ambience has stopped and the
        // music plays at full volume.
        Player.Run(4f);
        Assert.False(ambience.isPlaying);
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);

        Player.Run(45f);
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void MinCostToSailSkipsUnpayableGuardiansAndAddsTheirDays()
    {
        ToMap();
        Connection[] routes = UnityEngine.Object.FindObjectsOfType<Connection>();
        foreach (Connection route in routes)
        {
            // Clears both ends of every route so that only the two routes set up below can affect
            // the minimum.
            route.m_LocationA = null;
            route.m_LocationB = null;
        }
        Location[] byCost = LocationManager.instance.m_Locations.OrderBy(Boat.GetBaseCostToSailToLocation).ToArray();
        Location near = byCost.First();
        Location far = byCost.Last();
        (routes[0].m_LocationA, routes[0].m_LocationB, routes[0].m_ConnectionType) = (near, Boat.m_CurrentLocation, ConnectionType.Pirates);
        (routes[0].m_CostToGetPastGold, routes[0].m_CostToGetPastDays) = (100, 1);
        (routes[1].m_LocationA, routes[1].m_LocationB) = (Boat.m_CurrentLocation, far);

        // With 100 gold the pirates on the near route can be paid, so the cheapest trip is the
        // near base cost plus the pirates' 1 day.
        Assert.Equal(Boat.GetBaseCostToSailToLocation(near) + 1, Level.GetMinCostToSailSomewhere());

        Level.EarnOrTakeGold(-1);
        // At 99 gold the pirates can't be paid, so the near route is skipped and the far trip's
        // base cost is the minimum.
        Assert.Equal(Boat.GetBaseCostToSailToLocation(far), Level.GetMinCostToSailSomewhere());

        routes[1].m_LocationB = null;
        Assert.Equal(99999999, Level.GetMinCostToSailSomewhere());
    }

    [Fact]
    public void DaysAndGoldClampAtZeroOnTheHud()
    {
        ToMap();
        // 40 days minus 100 stops at 0, not -60.
        Level.PassTime(100);
        Assert.Equal(0, Level.m_CurrentDaysRemaining);
        Assert.Contains("Days left: 0", Screen);

        Level.EarnOrTakeGold(-130);
        Assert.Equal(0, Level.m_CurrentGold);
        Assert.Contains("Gold: 0", Screen);
        // Taking 130 from 100 gold leaves 0, and the screen shows -100, the amount actually taken,
        // not -130.
        Assert.Contains("-100", Screen);
    }

    [Fact]
    public void UIGroupShowsHidesAndToggles()
    {
        // The game is already playing, so the new UIGroup is set up straight away, and the test
        // expects its CanvasGroup to start hidden with alpha 0.
        UIGroup group = new GameObject("Group").AddComponent<UIGroup>();
        CanvasGroup canvasGroup = group.GetComponent<CanvasGroup>();
        Assert.Equal(0f, canvasGroup.alpha);
        Assert.False(canvasGroup.blocksRaycasts);

        group.ToggleActiveState();
        Assert.True(group.m_GroupActive);
        Assert.Equal(1f, canvasGroup.alpha);
        Assert.True(canvasGroup.interactable);
        Assert.True(canvasGroup.blocksRaycasts);

        group.ToggleActiveState();
        Assert.False(group.m_GroupActive);
        Assert.False(canvasGroup.interactable);

        // Player.Set reaches the private field through the base types and throws ArgumentException
        // if the name is absent.
        Player.Set(group, "m_BlocksRayCastsWhenActive", false);
        group.SetActiveState(true);
        Assert.Equal(1f, canvasGroup.alpha);
        Assert.False(canvasGroup.blocksRaycasts);
    }

    [Fact]
    public void DebugFlagSkipsTheRestartAfterATimeFailure()
    {
        ToMap();
        // Sets the flag on the LevelManager under its own spelling, m_DebugIgoreFailFromTime.
        Player.Set(Level, "m_DebugIgoreFailFromTime", true);
        Sail(Story(3));
        Fail("No");
        Press("Try again");

        // The playthrough count still rises, but the days stay at 0 and the same failure text is
        // shown.
        Assert.Equal(2, Level.m_PlaythroughNum);
        Assert.Equal(0, Level.m_CurrentDaysRemaining);
        Assert.True(Shows("With only a few days of food left to stay alive"));
    }

    [Fact]
    public void TreasureStepsWaitForTheirTools()
    {
        ToMap();
        Island treasure = (Island)Role(IslandType.Treasure);
        // Two actions bring the treasure to Discovered; without the second key, DoContinue returns
        // true and goes no further.
        treasure.DoLocationAction();
        treasure.DoLocationAction();
        Assert.Equal(TreasureState.Discovered, Level.m_TreasureState);
        Assert.True(treasure.DoContinue());

        Level.m_HasSecondKey = true;
        // With the second key DoContinue returns false and offers the dig; the key then allows the
        // chest to be opened.
        Assert.False(treasure.DoContinue());
        Assert.Contains("Dig out the chest?", Screen);
        treasure.DoLocationAction();
        treasure.DoLocationAction();
        Assert.Equal(TreasureState.DugUp, Level.m_TreasureState);
        Assert.True(treasure.DoContinue());

        Level.m_HasKey = true;
        Assert.False(treasure.DoContinue());
        treasure.DoLocationAction();
        Assert.Equal(TreasureState.Collected, Level.m_TreasureState);
    }
}
