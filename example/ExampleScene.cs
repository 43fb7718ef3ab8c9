/*
 * Builds the whole playable scene: a camera, the managers, ten locations with boat markers, a
 * route between every pair of locations, the boat, the HUD and four UI screens. Player.Set hands
 * each component its serialized fields by name. The button callbacks call into
 * LevelManager.instance and the UI groups, so they only work once the scene has been played.
 * Program.Main calls Build once, before Player.Play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, with the serialized values set before Awake as a scene load
/// does, and the buttons wired as the inspector would.
/// </summary>
public static class ExampleScene
{
    public static void Build()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 10f, 0f);

        LevelManager levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        // The camera zoom is copied from the level manager's default at build time, so later
        // changes to that field do not reach the camera.
        camera.orthographicSize = levelManager.m_CamZoomDefault;
        Player.Set(levelManager, "m_AudioSource_Music1", levelManager.gameObject.AddComponent<AudioSource>());
        Player.Set(levelManager, "m_AudioSource_Music2", levelManager.gameObject.AddComponent<AudioSource>());
        Player.Set(levelManager, "m_AudioSource_Ambience", levelManager.gameObject.AddComponent<AudioSource>());
        Player.Set(levelManager, "m_AudioSource_Click", levelManager.gameObject.AddComponent<AudioSource>());
        Player.Set(levelManager, "m_InitialDays", 40);
        Player.Set(levelManager, "m_StartingGold", 100);
        // One ratio a voyage, and one for the restart after the final failure
        Player.Set(levelManager, "m_DistanceToDayRatioPerPlaythrough", new float[] { 0.5f, 0.65f, 0.8f, 0.95f });

        LocationManager locationManager = new GameObject("LocationManager").AddComponent<LocationManager>();
        Player.Set(locationManager, "m_Prefab_KeyMarker", new GameObject("KeyMarker"));
        Player.Set(locationManager, "m_Prefab_SecondKeyMarker", new GameObject("SecondKeyMarker"));
        Player.Set(locationManager, "m_Prefab_TreasureMarker", new GameObject("TreasureMarker"));

        // Each row is an (x, z) pair on the y = 0 sea plane, and the camera sits 10 units above
        // it. Row 0 is the start and the other nine rows are islands, so the index used here is
        // the index of the location.
        float[,] spots = { { 0, -6 }, { -7, 4 }, { -2, 5 }, { 3, 4 }, { 7, 3 }, { -6, -1 }, { -1, 0 }, { 4, -1 }, { -4, -5 }, { 7, -5 } };
        Location[] locations = new Location[spots.GetLength(0)];
        for (int i = 0; i < locations.Length; i++)
        {
            GameObject location = new GameObject(i == 0 ? "StartLocation" : "Island" + i);
            location.transform.position = new Vector3(spots[i, 0], 0f, spots[i, 1]);
            // The start is a plain Location and every other index is an Island.
            locations[i] = i == 0 ? location.AddComponent<Location>() : location.AddComponent<Island>();
            if (i > 0)
            {
                // Only islands get a collider; the start location gets none.
                location.AddComponent<Collider>();
            }

            GameObject boatMarker = new GameObject(location.name + "BoatMarker");
            boatMarker.transform.parent = location.transform;
            // The marker is set in world space, one unit toward -z of its location. Sailing
            // distances are measured between boat markers, and every marker has the same offset,
            // so the distance between two markers equals the distance between their spots. For
            // example, start (0,-6) to Island6 (-1,0) is sqrt(1+36) ≈ 6.08.
            boatMarker.transform.position = location.transform.position + new Vector3(0f, 0f, -1f);
            locations[i].m_BoatMarker = boatMarker.transform;
        }

        new GameObject("ConnectionManager").AddComponent<ConnectionManager>();
        // The keys are (lower index, higher index) because the route loop below only visits pairs
        // with a < b. A key written the other way round would never match. Each value is (type,
        // gold to get past, extra days). The pirates' 150 gold is more than the 100 starting gold.
        Dictionary<(int, int), (ConnectionType, int, int)> guardians = new Dictionary<(int, int), (ConnectionType, int, int)>
        {
            [(0, 7)] = (ConnectionType.StormCloud, 0, 3),
            [(0, 6)] = (ConnectionType.Pirates, 150, 0),
            [(1, 9)] = (ConnectionType.SeaMonster, 0, 0),
        };
        GameObject routes = new GameObject("Routes");
        // Every pair of locations gets its own Connection, 45 in all for ten locations, and all of
        // them sit on the single Routes object. Any location can therefore reach any other, and a
        // pair without a guardian keeps the default field values.
        for (int a = 0; a < locations.Length; a++)
        {
            for (int b = a + 1; b < locations.Length; b++)
            {
                Connection connection = routes.AddComponent<Connection>();
                connection.m_LocationA = locations[a];
                connection.m_LocationB = locations[b];
                (ConnectionType, int, int) guardian;
                if (guardians.TryGetValue((a, b), out guardian))
                {
                    (connection.m_ConnectionType, connection.m_CostToGetPastGold, connection.m_CostToGetPastDays) = guardian;
                }
            }
        }

        Player.Set(new GameObject("Boat").AddComponent<BoatNavigator>(), "m_StartLocation", locations[0]);

        HudManager hud = new GameObject("HUD").AddComponent<HudManager>();
        Player.Set(hud, "m_Text_DaysLeft", AddText(hud, "DaysLeft"));
        Player.Set(hud, "m_Text_Gold", AddText(hud, "Gold"));
        Player.Set(hud, "m_Text_GoldChange", AddText(hud, "GoldChange"));

        // A null parent makes the group a root object.
        UIFullScreen fullScreen = AddGroup<UIFullScreen>(null, "FullScreen");
        Player.Set(fullScreen, "m_Description", AddText(fullScreen, "Description"));
        Text end = AddText(fullScreen, "End");
        end.text = "The End";
        // Program's input loop ends when "The End" appears among the screen texts, so this text
        // starts disabled.
        end.enabled = false;
        Player.Set(fullScreen, "m_Text_End", end);
        UIGroup continueGroup = AddGroup<UIGroup>(fullScreen, "ContinueGroup");
        // The full screen is hidden first; after that LevelManager is told the start sequence is
        // over, and then ambience is turned on.
        AddButton(continueGroup, "Continue", () =>
        {
            fullScreen.SetActiveState(false);
            LevelManager.instance.SendEventStartSequenceFinished();
            LevelManager.instance.SetAmbienceActiveState(true);
        });
        UIGroup tryAgainGroup = AddGroup<UIGroup>(fullScreen, "TryAgainGroup");
        AddButton(tryAgainGroup, "Try again", fullScreen.PressRetryButton);
        Player.Set(fullScreen, "m_UIGroup_ContinueButton", continueGroup);
        Player.Set(fullScreen, "m_UIGroup_TryAgainButton", tryAgainGroup);

        UIPopup popup = AddGroup<UIPopup>(null, "Popup");
        Player.Set(popup, "m_Title", AddText(popup, "Title"));
        Player.Set(popup, "m_Description", AddText(popup, "Description"));
        UIGroup arrive = AddGroup<UIGroup>(popup, "ArriveAtLocation");
        // The question and cost texts are children of the ArriveAtLocation group, so they show and
        // hide with that group. The popup still holds them directly as fields.
        Player.Set(popup, "m_Question", AddText(arrive, "Question"));
        Player.Set(popup, "m_Cost", AddText(arrive, "Cost"));
        // Yes applies the choice on LevelManager before the popup shows the result, so the result
        // shown already reflects the choice.
        Player.Set(popup, "m_ButtonYes", AddButton(arrive, "Yes", () =>
        {
            LevelManager.instance.ChooseYesOnCurrentIsland();
            popup.ShowResultOfChoice();
        }));
        Player.Set(popup, "m_ButtonNo", AddButton(arrive, "No", () =>
        {
            popup.SetActiveState(false);
            LevelManager.instance.ChooseNoOnCurrentIsland();
        }));
        UIGroup afterChoice = AddGroup<UIGroup>(popup, "AfterChoice");
        Player.Set(popup, "m_Result", AddText(afterChoice, "Result"));
        Player.Set(popup, "m_CurrencyChange", AddText(afterChoice, "CurrencyChange"));
        AddButton(afterChoice, "Continue", () =>
        {
            popup.SetActiveState(false);
            LevelManager.instance.ChooseContinueOnCurrentLocation();
        });
        Player.Set(popup, "m_UIGroup_ArriveAtLocation", arrive);
        Player.Set(popup, "m_UIGroup_AfterChoice", afterChoice);

        UITitleScreen title = AddGroup<UITitleScreen>(null, "TitleScreen");
        Text gameName = AddText(title, "GameName");
        gameName.text = "Buried Treasure";
        UIGroup startGroup = AddGroup<UIGroup>(title, "StartGroup");
        AddButton(startGroup, "Start", () => title.SetActiveState(false));
        Player.Set(title, "m_GameName", gameName);
        Player.Set(title, "m_UIGroup_ContinueButton", startGroup);
    }

    /// <summary>
    /// Gives a new named GameObject the component's transform as its parent, or no parent when
    /// parent is null.
    /// </summary>
    static GameObject AddChild(Component parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent == null ? null : parent.transform;
        return child;
    }

    static Text AddText(Component parent, string name)
    {
        return AddChild(parent, name).AddComponent<Text>();
    }

    static T AddGroup<T>(Component parent, string name) where T : UIGroup
    {
        return AddChild(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// The button is returned so that Player.Set can store it, as for m_ButtonYes and m_ButtonNo.
    /// </summary>
    static Button AddButton(Component parent, string name, UnityAction onClick)
    {
        Button button = AddChild(parent, name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }
}
