/*
 * Keeps the one scene-wide registry of islands and locations. On Awake it collects every Island
 * and Location in the scene, numbers the non-start locations, and marks all islands Normal after a
 * Util.Shuffle call. Each time LevelManager raises OnPlayerReStartingLevel, it rewrites the
 * islands' names, texts, costs and results according to their positions in the list. Positions 0,
 * 1 and 2 get the Key, SecondKey and Treasure roles, which FindIslandOfType then looks up. Each
 * Spawn method places its own marker prefab beside a location's boat marker, at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// place in scene on any gameobject (one in scene). NOT a prefab
public class LocationManager : MonoBehaviour
{
    //--------------
    //Variables
    //-------------

    public IList<Island> m_IslandList { get; private set; }

    /// <summary>
    /// Added to a location's boat-marker world position to place a marker; all three Spawn methods
    /// use this same offset, so the key, second key and treasure markers sit in the same spot
    /// relative to their boat markers.
    /// </summary>
    [SerializeField]
    private Vector3 m_KeyMarkerOffset = new Vector3(0.95f, 0.41f, -2.52f);

    [SerializeField]
    private GameObject m_Prefab_KeyMarker;

    [SerializeField]
    private GameObject m_Prefab_SecondKeyMarker;

    [SerializeField]
    private GameObject m_Prefab_TreasureMarker;

    /// <summary>
    /// Holds every Location except the one named StartLocation, each stored at the slot equal to
    /// its m_LocationId.
    /// </summary>
    public Location[] m_Locations { get; private set; }

    /// <summary>
    /// Each flag turns true once its marker has been created, and nothing in this class sets it
    /// back to false, so each marker is spawned at most once for the life of this manager.
    /// </summary>
    private bool m_KeyMarkerSpawned = false;
    private bool m_SecondKeyMarkerSpawned = false;
    private bool m_TreasureMarkerSpawned = false;

    //------------
    // SINGLETON STUFF
    //------------

    private static LocationManager _instance = null;

    /// <summary>
    /// Null until the first LocationManager's Awake has run.
    /// </summary>
    public static LocationManager instance { get { return _instance; } }

    //-------------
    // UNITY METHODS
    //-------------

    private void Awake()
	{
        // The first manager to wake claims the singleton; any later one finds _instance already
        // set to another object and destroys its own GameObject.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this.gameObject);
        }

        // FindObjectsOfType returns only active, loaded objects, so an inactive island in the
        // scene is never registered here.
        Island[] islandsInArray = FindObjectsOfType<Island>();

        m_IslandList = new List<Island>();

        foreach (Island island in islandsInArray)
        {
            m_IslandList.Add(island);
        }

        // With fewer than three islands, SetupLocationText cannot fill all of positions 0 to 2, so
        // at least one of the Key, SecondKey and Treasure roles goes unassigned; the check only
        // logs and setup carries on.
        if (m_IslandList.Count < 3) //not including starting one
        {
            Debug.LogError("island count is less than 3. Only " + m_IslandList.Count + " islands");
        }


        Location[] locArray = FindObjectsOfType<Location>();
       
        // Sized one smaller than the number found because the single location named StartLocation
        // is left out; for example, five locations found including the start give an array of four
        // with ids 0 to 3.
        m_Locations = new Location[locArray.Length - 1];

        int index = 0;

        foreach (Location location in locArray)
        {
            // Matched by GameObject name, so the start location must carry exactly this name to be
            // excluded; the ids follow the order FindObjectsOfType returns.
            if(location.name != "StartLocation")
            {
                m_Locations[index] = location;
                // The id equals the array slot, so m_Locations[loc.m_LocationId] gives back loc
                // for every non-start location.
                m_Locations[index].m_LocationId = index;
                Debug.Log("Location index " + index + " is " + location.name);
                index++;
            }
            else
            {
                // -1 can never be a slot in m_Locations, which keeps the start location apart from
                // the numbered ones.
                location.m_LocationId = -1; //unique id for start locaiton
            }
        }

        // After the Util.Shuffle call, the list order is what SetupLocationText uses to hand out
        // roles by position. That order therefore decides which island becomes Key, SecondKey and
        // Treasure.
        Util.Shuffle(m_IslandList);

        // Every island starts as Normal here; only positions 0, 1 and 2 are given another type
        // later, in SetupLocationText.
        for (int i = 0; i < m_IslandList.Count; i++)
        {
            m_IslandList[i].m_IslandType = IslandType.Normal;
        }

    }

    /// <summary>
    /// The subscription made here is removed in OnDestroy, so the static event does not keep
    /// calling a destroyed manager.
    /// </summary>
    private void Start()
    {
        LevelManager.OnPlayerReStartingLevel += HandleEventPlayerReStartingLevel;
    }

    private void OnDestroy()
    {
        LevelManager.OnPlayerReStartingLevel -= HandleEventPlayerReStartingLevel;
    }

    /// <summary>
    /// A null location logs and returns before the once-only flag is checked, so a null call does
    /// not use up the single spawn.
    /// </summary>
    public void SpawnKeyMarker(Location location)
    {
        if(location == null)
        {
            Debug.LogError("Cannot spawn marker as location is null");
            return;
        }

        if(m_KeyMarkerSpawned == true)
        {
            return;
        }

        GameObject markerGo = Instantiate(m_Prefab_KeyMarker);

        // Example: a boat marker at (10, 0, 5) with the default offset places the marker at
        // (10.95, 0.41, 2.48).
        markerGo.transform.position = location.m_BoatMarker.transform.position + m_KeyMarkerOffset;

        // Set only after the marker exists, so a later call with any location returns early
        // without creating a second one.
        m_KeyMarkerSpawned = true;
    }

    /// <summary>
    /// Same guards and offset as SpawnKeyMarker, but with its own prefab and flag, so this marker
    /// spawns independently of the other two.
    /// </summary>
    public void SpawnSecondKeyMarker(Location location)
    {
        if (location == null)
        {
            Debug.LogError("Cannot spawn marker as location is null");
            return;
        }

        if (m_SecondKeyMarkerSpawned == true)
        {
            return;
        }

        GameObject markerGo = Instantiate(m_Prefab_SecondKeyMarker);

        markerGo.transform.position = location.m_BoatMarker.transform.position + m_KeyMarkerOffset;

        m_SecondKeyMarkerSpawned = true;
    }

    /// <summary>
    /// Same pattern again, with the treasure prefab and its own flag.
    /// </summary>
    public void SpawnTreasureMarker(Location location)
    {
        if (location == null)
        {
            Debug.LogError("Cannot spawn marker as location is null");
            return;
        }

        if (m_TreasureMarkerSpawned == true)
        {
            return;
        }

        GameObject markerGo = Instantiate(m_Prefab_TreasureMarker);

        markerGo.transform.position = location.m_BoatMarker.transform.position + m_KeyMarkerOffset;

        m_TreasureMarkerSpawned = true;
    }

    /// <summary>
    /// Scans the list in order and returns the first island whose type matches, typed as Location.
    /// If none matches, it logs an error and returns null. Until SetupLocationText has run, every
    /// island is Normal, so asking for Key, SecondKey or Treasure at that point gives null.
    /// </summary>
    public Location FindIslandOfType(IslandType islandType)
    {
        for (int i = 0; i < m_IslandList.Count; i++)
        {
            if (m_IslandList[i].m_IslandType == islandType)
            {
                return m_IslandList[i];
            }
        }

        Debug.LogError("Could not find ilsand type in island list");
        return null;
    }

    /// <summary>
    /// Assigns each island's text, cost, result and action type by its position in the list, up to
    /// position 8. Islands beyond position 8 keep whatever values they already had. For positions 1
    /// and 3 to 8, m_NumTimesDoneActionAtLocation picks the text: zero gives the first-visit
    /// version, any other count gives the return version. In this class it runs only through the
    /// OnPlayerReStartingLevel handler.
    /// </summary>
    private void SetupLocationText()
    {
        for(int i = 0; i < m_IslandList.Count; i++)
        {
            // Position 0 has a single version, whatever the visit count, and is the only island
            // given the Key type.
            if(i == 0) //KEY LOCATION
            {
                m_IslandList[i].m_IslandType = IslandType.Key;

                m_IslandList[i].m_LocationName = "The Nameless Sands";
                m_IslandList[i].m_Description = "Hills and dunes, as island with no name. " +
                                                "\nYou walk and walk, endless sands, all the same." +
                                                "\nThe sun beats down, your tracks disappear behind," +
                                                "\nAhead lies a shimmering lake, or are you losing your mind?";

                m_IslandList[i].m_Question = "Search the lake?";
                m_IslandList[i].m_ResultOfAction = "You circle the lake and there’s something you see," +
                                                "\nA line from the water tied to a branch of a tree." +
                                                "\nYou reel in the line and something comes into view," +
                                                "\nIt’s the key that you hid, as good as new.";

                m_IslandList[i].m_CostToDoAction = 4;
                m_IslandList[i].m_ResultDays = 0;
                m_IslandList[i].m_ResultGold = 0;
                m_IslandList[i].m_ActionType = ActionType.Time;

            }

            if (i == 1) //SECOND KEY LOCATION
            {
                // Both versions keep the SecondKey type, cost 50 and Payment; only the wording
                // changes after the action has been done once.
                if (m_IslandList[i].m_NumTimesDoneActionAtLocation == 0)
                {
                    m_IslandList[i].m_IslandType = IslandType.SecondKey;

                    m_IslandList[i].m_LocationName = "Beggar's Point";
                    m_IslandList[i].m_Description = "A boat sits at the dock, it seems no one’s at home," +
                                                    "\nBut out comes a cat, who seems to be alone." +
                                                    "\nThe cat beckons you to follow and enter the boat," +
                                                    "\nBut to get in there’s a fee, it says on a note.";

                    m_IslandList[i].m_Question = "Enter the boat?";
                    m_IslandList[i].m_ResultOfAction = "Beneath deck a drunken sailor speaks in rhyme," +
                                                "\nHe offers you a glass of rum, but you politely decline." +
                                                "\nYou explain your quest to get your treasure again," +
                                                "\nSo he offers you a shovel - “You be wanting this then”.";

                    m_IslandList[i].m_CostToDoAction = 50;
                    m_IslandList[i].m_ResultDays = 0;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Payment;
                }
                else
                {
                    m_IslandList[i].m_IslandType = IslandType.SecondKey;

                    m_IslandList[i].m_LocationName = "Beggar's Point";
                    m_IslandList[i].m_Description = "You walk the dock and come across a boat." +
                                                    "\nThere’s holes in the side, it’s a wonder its afloat." +
                                                    "\nA sailor stands on deck, he’s selling discounted tools." +
                                                    "\n“If you don’t like these price, you’re all fools!”.";

                    m_IslandList[i].m_Question = "Buy a shovel?";
                    m_IslandList[i].m_ResultOfAction = "He hands you the shovel and takes the gold," +
                                                        "\n“I hope you manage to use it, before you're too old!”";

                    m_IslandList[i].m_CostToDoAction = 50;
                    m_IslandList[i].m_ResultDays = 0;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Payment;
                }
            }

            // Position 2 also has one version only; it costs nothing and sets no day or gold
            // result.
            if (i == 2) //TREASURE LOCATION
            {
                m_IslandList[i].m_IslandType = IslandType.Treasure;

                m_IslandList[i].m_LocationName = "Shark Tooth Bay";
                m_IslandList[i].m_Description = "As you enter the forest, a crow screams a warning call," +
                                                "\nThe first time he shrieks, your skin begins to crawl." +
                                                "\nEach sound brings more despair, until it becomes a roar," +
                                                "\nThe urge to turn back is strong, you wonder what for...";

                m_IslandList[i].m_Question = "Continue into forest?";
                m_IslandList[i].m_ResultOfAction = "N/A";
                m_IslandList[i].m_CostToDoAction = 0;
                m_IslandList[i].m_ResultDays = 0;
                m_IslandList[i].m_ResultGold = 0;
                m_IslandList[i].m_ActionType = ActionType.Time;
            }

            // Positions 3 to 8 set no island type, so they keep the Normal type given in Awake and
            // FindIslandOfType never returns them for a special role.
            if(i == 3) //Isle of the damn
            {
                if (m_IslandList[i].m_NumTimesDoneActionAtLocation == 0)
                {
                    m_IslandList[i].m_LocationName = "Isle of the damned";
                    m_IslandList[i].m_Description = "An entrance post displays a ram shackled sign" +
                                                    "\n“Percy’s Spice Shop, come in any time”" +
                                                    "\nA few huts and shacks, quiet and still." +
                                                    "\nWith no one around, you could take your fill.";

                    m_IslandList[i].m_Question = "Search the buildings for anything to steal?";
                    m_IslandList[i].m_ResultOfAction = "You find some gold and return to your ship," +
                                                        "\nOnly to discover in the sail, a huge rip." +
                                                        "\nThe time needed to repair, you curse you luck," +
                                                        "\nBut then you remember, it was you who took.";

                    m_IslandList[i].m_CostToDoAction = 0;
                    // The first visit trades a negative day result for a positive gold result; the
                    // repeat visit instead costs 3 and gives nothing back.
                    m_IslandList[i].m_ResultDays = -10;
                    m_IslandList[i].m_ResultGold = 100;
                    m_IslandList[i].m_ActionType = ActionType.Payment;
                }
                else
                {
                    m_IslandList[i].m_LocationName = "Isle of the damned";
                    m_IslandList[i].m_Description = "An abandoned set of huts, full of rot and grime." +
                                                    "\nIt’s clear no one has set foot here for quite some time.";

                    m_IslandList[i].m_Question = "Search the buildings?";
                    m_IslandList[i].m_ResultOfAction = "You search the buildings but there’s nothing anywhere," +
                                                        "\nJust the remains of a family that must’ve starved there.";

                    m_IslandList[i].m_CostToDoAction = 3;
                    m_IslandList[i].m_ResultDays = 0;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Time;
                }
            }

            if(i == 4) //Viper's Tail
            {
                if (m_IslandList[i].m_NumTimesDoneActionAtLocation == 0)
                {
                    m_IslandList[i].m_LocationName = "Viper's Tail";
                    m_IslandList[i].m_Description = "You walk the beach and are greeted by a crab who can speak." +
                                                    "\nKenney’s his name and he offers to help you this week." +
                                                    "\nHe promises to tell you where something is, for a fee," +
                                                    "\nHis claws snap excitedly – he’s even offering a freebie.";

                    m_IslandList[i].m_Question = "Trust the talking crab?";
                    m_IslandList[i].m_ResultOfAction = "Kenney whispers in your ear the location of something dear," +
                                                        "\nAnd warns you not to trust the hag, she’s a little bit queer.";

                    m_IslandList[i].m_CostToDoAction = 150;
                    m_IslandList[i].m_ResultDays = 999;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Payment;
                }
                else
                {
                    m_IslandList[i].m_LocationName = "Viper's Tail";
                    m_IslandList[i].m_Description = "Kenney’s happy you returned, and offers to trade." +
                                                    "\nGold for tips, and your day will be made.";

                    m_IslandList[i].m_Question = "Pay Kenney for information?";
                    m_IslandList[i].m_ResultOfAction = "Kenney reveals a place for you to explore," +
                                                        "\nAnd tells you to help hermits, it’s his law.";

                    // A repeat visit raises the cost from 150 to 200, with the other values the
                    // same as the first visit.
                    m_IslandList[i].m_CostToDoAction = 200;
                    m_IslandList[i].m_ResultDays = 999;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Payment;
                }

            }

            if (i == 5) //Angel's Landing
            {
                if (m_IslandList[i].m_NumTimesDoneActionAtLocation == 0)
                {
                    m_IslandList[i].m_LocationName = "Angel's Landing";
                    m_IslandList[i].m_Description = "A white sandy isle, surrounded by circling gulls," +
                                                    "\nA tree stands in the centre, made entirely of skulls." +
                                                    "\nA hole in the base with a message written in the sand," +
                                                    "\n“To find what you seek, just enter your hand”.";

                    m_IslandList[i].m_Question = "Reach into the tree?";
                    m_IslandList[i].m_ResultOfAction = "You reach inside the tree to the sound of a snap," +
                                                        "\nYou can’t move your arm - it’s caught in a trap!" +
                                                        "\nIn the distance there’s someone searching you ship," +
                                                        "\nThey steal a lot of supplies before you escape the trap’s grip.";

                    m_IslandList[i].m_CostToDoAction = 0;
                    // The first visit costs nothing but carries a negative day result; the repeat
                    // visit costs 3 and returns 200 gold.
                    m_IslandList[i].m_ResultDays = -5;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Time;
                }
                else
                {
                    m_IslandList[i].m_LocationName = "Angel's Landing";
                    m_IslandList[i].m_Description = "A circular sandy isle, perfect and pure." +
                                                    "\nBones are spread along the sand, you wonder what for. " +
                                                    "\nIn the centre lies several skulls in a pile," +
                                                    "\nWhoever put them there hasn’t been here in a while.";

                    m_IslandList[i].m_Question = "Search the island?";
                    m_IslandList[i].m_ResultOfAction = "Just as it feels like your search was in vain," +
                                                        "\nYou find a bag of gold, worth the pain.";

                    m_IslandList[i].m_CostToDoAction = 3;
                    m_IslandList[i].m_ResultDays = 0;
                    m_IslandList[i].m_ResultGold = 200;
                    m_IslandList[i].m_ActionType = ActionType.Time;
                }
            }

            if (i == 6) //Fort Frolic
            {
                if (m_IslandList[i].m_NumTimesDoneActionAtLocation == 0)
                {
                    m_IslandList[i].m_LocationName = "Fort Frolic";
                    m_IslandList[i].m_Description = "A den of iniquity flowing with greed," +
                                                    "\nThis trading port will cater for your every need.";

                    m_IslandList[i].m_Question = "Trade gold for 15 days of supplies?";
                    m_IslandList[i].m_ResultOfAction = "The trader bids you farewell";

                    m_IslandList[i].m_CostToDoAction = 200;
                    m_IslandList[i].m_ResultDays = 15;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Payment;
                }
                else
                {
                    m_IslandList[i].m_LocationName = "Fort Frolic";
                    m_IslandList[i].m_Description = "You browse the wares, prices are up everywhere," +
                                                    "\nThe trader laughs “Oh Arr, that’s inflation, good sir”";

                    m_IslandList[i].m_Question = "Trade gold for 15 days of supplies?";
                    m_IslandList[i].m_ResultOfAction = "The trader bids you farewell";

                    // The repeat visit keeps the same 15-day result but raises the cost from 200
                    // to 250.
                    m_IslandList[i].m_CostToDoAction = 250;
                    m_IslandList[i].m_ResultDays = 15;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Payment;
                }
            }

            if (i == 7) //cave of immortality
            {
                if (m_IslandList[i].m_NumTimesDoneActionAtLocation == 0)
                {
                    m_IslandList[i].m_LocationName = "The Cave of Immortality";
                    m_IslandList[i].m_Description = "Entering the dark cavern a sound pierces your ear," +
                                                    "\nA cackling hag emerges, and shuffles ever near." +
                                                    "\nNever ending youth she promises to sell," +
                                                    "\nA blessing from the gods if you drink from the well.";

                    m_IslandList[i].m_Question = "Drink from the well?";
                    m_IslandList[i].m_ResultOfAction = "After taking a sip, feelings of youth you confess." +
                                                        "\nShe cackles some more and says “Awww, Bless”." +
                                                        "\nA moment later you wake up dazed and ill," +
                                                        "\nShe’s robbed you and taken her fill.";

                    m_IslandList[i].m_CostToDoAction = 10;
                    // The first visit sets both day and gold results negative, on top of a cost of
                    // 10.
                    m_IslandList[i].m_ResultDays = -2;
                    m_IslandList[i].m_ResultGold = -200;
                    m_IslandList[i].m_ActionType = ActionType.Payment;
                }
                else
                {
                    m_IslandList[i].m_LocationName = "The Cave of Immortality";
                    m_IslandList[i].m_Description = "You enter the cave and hear footsteps running away," +
                                                    "\nWhoever heard you coming did not want to stay." +
                                                    "\nThere’s plenty of food lying about," +
                                                    "\nIt would be easy to take on your way out.";

                    m_IslandList[i].m_Question = "Take the supplies?";
                    m_IslandList[i].m_ResultOfAction = "You grab the supplies and leave the cave.";

                    m_IslandList[i].m_CostToDoAction = 0;
                    m_IslandList[i].m_ResultDays = 15;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Time;
                }
            }

            if(i == 8) //Sailor's End
            {
                if (m_IslandList[i].m_NumTimesDoneActionAtLocation == 0)
                {
                    m_IslandList[i].m_LocationName = "Sailor's End";
                    m_IslandList[i].m_Description = "A poor hermit greets you, his first visitor in years." +
                                                    "\nHe begs for your help, he’s almost in tears." +
                                                    "\nHis manner is peculiar and he has unbearable smell," +
                                                    "\nHe promises he’ll pay you if you fix his well.";

                    m_IslandList[i].m_Question = "Help the hermit?";
                    m_IslandList[i].m_ResultOfAction = "The hermit was hoarding a pile of gold," +
                                                        "\nHe says it’s no use to him now that he’s old.";

                    // The first visit pays 300 gold; the repeat visit switches to a 15-day result
                    // for a cost of 3.
                    m_IslandList[i].m_CostToDoAction = 5;
                    m_IslandList[i].m_ResultDays = 0;
                    m_IslandList[i].m_ResultGold = 300;
                    m_IslandList[i].m_ActionType = ActionType.Time;
                }
                else
                {
                    m_IslandList[i].m_LocationName = "Sailor's End";
                    m_IslandList[i].m_Description = "The hermit greets you, you returned after all these years," +
                                                    "\nHe invites you to his home for cockles and beers." +
                                                    "\nHe has another request if you’re up to the job," +
                                                    "\nHe could do with a repair on his old door knob.";

                    m_IslandList[i].m_Question = "Help the hermit?";
                    m_IslandList[i].m_ResultOfAction = "The hermit says he no longer has any money to lend," +
                                                        "\nBut he can offer you some supplies for your mend.";

                    m_IslandList[i].m_CostToDoAction = 3;
                    m_IslandList[i].m_ResultDays = 15;
                    m_IslandList[i].m_ResultGold = 0;
                    m_IslandList[i].m_ActionType = ActionType.Time;
                }
            }

        }
    }

    /// <summary>
    /// Rebuilding the texts on each restart lets islands whose action count has gone above zero
    /// show their return-visit version.
    /// </summary>
    private void HandleEventPlayerReStartingLevel()
    {
        SetupLocationText();
    }
}
