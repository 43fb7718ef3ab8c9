/*
 * Runs the game as a console loop. It builds and plays the scene, runs it for 5 seconds and prints
 * the screen texts. After that it reads one command per line: map prints routes and markers, click
 * N clicks location N, press NAME presses a button by name, wait S runs the game for S seconds.
 * Every accepted command is followed by 3 more seconds of play and a fresh screen print.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the host's part: builds the scene, plays it and takes typed commands until the game ends.
/// </summary>
public static class Program
{
    const string k_Commands = "commands: map, click N, press NAME, wait S, quit";

    public static void Main()
    {
        ExampleScene.Build();
        Player.Play();
        Player.Run(5f);
        PrintScreen();

        string line;
        // The screen is checked before input is read, so the game ends on "The End" without
        // waiting for another line. The loop also ends at end of input (null) or on quit.
        while (!Player.Screen().Contains("The End") && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Splitting into at most two parts keeps spaces in the argument, so "press Try again"
            // gives the button name "Try again".
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            int id;
            float seconds;

            if (words[0] == "map")
            {
                PrintMap();
                continue;
            }
            else if (words[0] == "click" && int.TryParse(argument, out id) && id >= 0 && id < LocationManager.instance.m_Locations.Length)
            {
                // The range check keeps N a valid index into m_Locations. A bad or non-numeric N
                // falls through to the help text.
                Player.Click(LocationManager.instance.m_Locations[id].gameObject);
            }
            else if (words[0] == "press")
            {
                if (!Player.Press(argument))
                {
                    Console.WriteLine("No button " + argument + " to press");
                }
            }
            else if (words[0] == "wait" && float.TryParse(argument, out seconds))
            {
                Player.Run(seconds);
            }
            else
            {
                Console.WriteLine(k_Commands);
                // Map and help skip the 3 seconds of play and the reprint.
                continue;
            }

            // The 3 seconds let a started voyage finish: at 5 units a second, a 6.08-unit trip
            // takes about 1.2 seconds.
            Player.Run(3f);
            PrintScreen();
        }
    }

    static void PrintScreen()
    {
        Console.WriteLine("----");
        foreach (string text in Player.Screen())
        {
            Console.WriteLine(text);
        }
        Console.WriteLine("----");
    }

    static void PrintMap()
    {
        BoatNavigator boat = LevelManager.instance.m_BoatNavigator;
        // A negative location id is read as the start location.
        Console.WriteLine("The boat is at " + (boat.m_CurrentLocation.m_LocationId < 0 ? "the start" : boat.m_CurrentLocation.m_LocationName));

        foreach (Location location in LocationManager.instance.m_Locations)
        {
            string way = "the boat is here";
            Connection connection;
            if (location != boat.m_CurrentLocation)
            {
                // This adds the same parts as BoatNavigator's trip cost: the base days, plus the
                // guardian's days when the route is guarded.
                int days = boat.GetBaseCostToSailToLocation(location);
                string guardian = string.Empty;
                if (ConnectionManager.instance.DoesAnActiveConnectionExistToLocation(location, out connection))
                {
                    days += connection.m_CostToGetPastDays;
                    guardian = ", past a " + connection.m_ConnectionType + (connection.m_CostToGetPastGold > 0 ? " for " + connection.m_CostToGetPastGold + " gold" : string.Empty);
                }
                way = days + " days" + guardian;
            }
            Console.WriteLine(location.m_LocationId + ": " + location.m_LocationName + " (" + way + ")");
        }

        // Each marker stands by the boat marker of the island it marks
        foreach (Transform marker in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            // Instantiate names each copy with "(Clone)", so any clone is taken as a marker. Its
            // island is found by taking the nearest boat marker, starting the search from location
            // 0.
            if (marker.name.EndsWith("(Clone)"))
            {
                Location marked = LocationManager.instance.m_Locations[0];
                foreach (Location location in LocationManager.instance.m_Locations)
                {
                    if (Vector3.Distance(location.m_BoatMarker.position, marker.position) < Vector3.Distance(marked.m_BoatMarker.position, marker.position))
                    {
                        marked = location;
                    }
                }
                Console.WriteLine(marker.name.Replace("(Clone)", string.Empty) + " by " + marked.m_LocationName);
            }
        }
    }
}
