using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton that owns the run state (days, gold, keys, treasure, playthrough count) and turns
/// failures into level restarts or a final-playthrough fail event.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public delegate void LevelManagerAction();
    public static event LevelManagerAction OnPlayerReStartingLevel;
    public static event LevelManagerAction OnPlayerStartingLevelFirstTime;
    public static event LevelManagerAction OnReadyToSail;
    public delegate void LevelManagerFailAction(CauseOfFail causeOfFail);
    public static event LevelManagerFailAction OnRunningOutOfTime;
    public static event LevelManagerFailAction OnRunningOutOfTimeFinalPlaythrough;
    public static event LevelManagerAction OnStartSequenceFinished;

    private static LevelManager _instance = null;

    public static LevelManager instance
    {
        get
        {
            return _instance;
        }
    }

    public GameState m_GameState { get; private set; }
    public int m_StandardIslandCostToSearchMin = 2;
    public int m_StandardIslandCostToSearchMax = 3;
    public int m_PlaythroughNum { get; private set; }
    public int m_CurrentDaysRemaining;

    [SerializeField]
    private AudioSource m_AudioSource_Music1;
    [SerializeField]
    private AudioSource m_AudioSource_Music2;
    [SerializeField]
    private AudioSource m_AudioSource_Ambience;
    [SerializeField]
    private AudioSource m_AudioSource_Click;
    private Coroutine m_StopMusicCoroutine;

    [HideInInspector]
    public Vector3 m_CameraPosInitial;
    [HideInInspector]
    public Quaternion m_CameraRotInitial;
    [HideInInspector]
    public int m_CurrentGold;

    [SerializeField]
    private bool m_DebugIgoreFailFromTime;
    [SerializeField]
    private float[] m_DistanceToDayRatioPerPlaythrough;
    [SerializeField]
    private int m_InitialDays;
    [SerializeField]
    private int m_StartingGold = 100;

    public float m_CamZoomDefault = 4.43f;     // This value should equal the cam setting the scene begins with
    public float m_CamZoomLandingAtIsland = 1.4f;
    public float m_CamMoveInZFactor = 0.42f;
    public int m_MaxPlaythroughsTillFail = 3;

    [HideInInspector]
    public Location m_CurrentlyTargetedLocation;
    [HideInInspector]
    public bool m_HasKey;
    [HideInInspector]
    public bool m_HasSecondKey;
    [HideInInspector]
    public TreasureState m_TreasureState;
    [HideInInspector]
    public BoatNavigator m_BoatNavigator;
    public float m_DistanceToDayRatio { get; private set; }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // A second instance destroys its own GameObject but still runs the rest of Awake; only
            // the first instance is reachable through instance.
            Destroy(gameObject);
        }

        // Playthroughs count from 1, and RestartLevel indexes m_DistanceToDayRatioPerPlaythrough
        // with m_PlaythroughNum - 1; the restart after the final failure reads index
        // m_MaxPlaythroughsTillFail, so the array needs m_MaxPlaythroughsTillFail + 1 entries.
        m_PlaythroughNum = 1;
        m_CurrentlyTargetedLocation = null;
        
        // Keep a copy of start camera position and rotation so it can be restored later
        m_CameraPosInitial = Camera.main.transform.position;
        m_CameraRotInitial = Camera.main.transform.rotation;
    }

    private void Start()
    {
        UIFullScreen.OnFailedGame += HandleEventFailedGame;
        BoatNavigator.ArrivedAtLocation += HandleEventBoatArrivedAtLocation;

        StartCoroutine("CR_RunStartSequence");      // Starts a coroutine to let everything else set up first
    }

    private void OnDestroy()
    {
        UIFullScreen.OnFailedGame -= HandleEventFailedGame;
        BoatNavigator.ArrivedAtLocation -= HandleEventBoatArrivedAtLocation;
    }

    // -------------------------------------

    // Passing time is a key game mechanic: the further away you go, the more days are deducted from the total
    public void PassTime(int numDays)
    {
        m_CurrentDaysRemaining -= numDays;

        // Days clamp at 0, and the HUD shows the clamped value too.
        if (m_CurrentDaysRemaining < 0)
        {
            m_CurrentDaysRemaining = 0;
        }

        // Update UI with change
        HudManager.instance.UpdateTotalDaysLeft(m_CurrentDaysRemaining);
    }

    public bool IsPurchasePossible(int costInGold)
    {
        // Spending every coin is allowed: 5 gold with cost 5 gives 0 and returns true.
        if (m_CurrentGold - costInGold < 0)
        {
            return false;
        }

        return true;
    }

    public void EarnOrTakeGold(int changeInGold)
    {
        m_CurrentGold += changeInGold;

        // Gold clamps at 0, and the HUD is sent only the gold actually taken, so a loss of 30
        // from 10 gold shows as -10.
        if (m_CurrentGold < 0)
        {
            changeInGold -= m_CurrentGold;
            m_CurrentGold = 0;
        }

        // Update UI with change
        HudManager.instance.UpdateGoldLeft(m_CurrentGold, changeInGold);
    }

    // Cost to sail first depends on distance, and then the cost to get past a daemon guardian might be added to that
    public int GetMinCostToSailSomewhere()
    {
        // Sentinel for "nowhere reachable": if no connected location is affordable, this value
        // comes back and the days check in ResumeMapModeIfEnoughTime fails.
        int minCost = 99999999;

        // Check costs to all locations. The key thing: to prevent player from getting stuck and
        // failing when docked at an island with no funds to get away, they need to know if even
        // the lowest daily charge for getting past ANY current unvisited daemon would fail

        foreach (Location loc in LocationManager.instance.m_Locations)
        {
            if (ConnectionManager.instance.DoTheseLocationsConnect(instance.m_BoatNavigator.m_CurrentLocation, loc))
            {
                bool canPay = true;

                int cost = m_BoatNavigator.GetBaseCostToSailToLocation(loc);

                Connection connection;
                // A guardian's gold fee only decides whether the route counts; only its day cost
                // adds to the route cost.
                if (ConnectionManager.instance.DoesAnActiveConnectionExistToLocation(loc, out connection))
                {
                    // If player doesn't have gold for charge, skip this connection
                    if (!instance.IsPurchasePossible(connection.m_CostToGetPastGold))
                    {
                        canPay = false;
                    }
                    // Otherwise add the days cost to sail there
                    else
                    {
                        cost += connection.m_CostToGetPastDays;
                    }
                }

                // Routes whose gold charge can't be paid are left out entirely, not counted as
                // expensive.
                if (canPay && (cost < minCost))
                {
                    minCost = cost;
                }
            }
        }

        Debug.Log("Min cost to sail somewhere is " + minCost);

        return minCost;
    }

    // -------------------------------------

    // Resume map mode after an action modal
    public void ResumeMapMode()
    {
        Camera.main.orthographicSize = m_CamZoomDefault;
        Camera.main.transform.position = m_CameraPosInitial;
    }

    public void ChooseYesOnCurrentIsland()
    {
        m_CurrentlyTargetedLocation.DoLocationAction();
    }

    public void ChooseNoOnCurrentIsland()
    {
        ResumeMapModeIfEnoughTime();
    }

    public void ChooseContinueOnCurrentLocation()
    {
        bool leaveLocation = m_CurrentlyTargetedLocation.DoContinue();

        if (leaveLocation)
        {
            ResumeMapModeIfEnoughTime();
        }
    }

    /// <summary>
    /// Called after a location action; either fires the fail path or frees the boat via
    /// OnReadyToSail, never both.
    /// </summary>
    public void ResumeMapModeIfEnoughTime()
    {
        // Check if there's still enough time to go anywhere, and if not, trigger the game over sequence
        int minCostToGoAnywhere = GetMinCostToSailSomewhere();

        bool enoughTime = CheckIfEnoughTimeForAction(minCostToGoAnywhere);

        if (!enoughTime)
        {
            RanOutOfTime(CauseOfFail.RanOutOfTime);
        }
        else
        {
            ResumeMapMode();

            // Send event so boat can sail again
            if (OnReadyToSail != null)
            {
                OnReadyToSail.Invoke();
            }
        }
    }

    IEnumerator CR_RunStartSequence()
    {
        // Wait one frame and then restart level - this is so boat placement can be set
        yield return new WaitForEndOfFrame();

        RestartLevel();

        // Fires after RestartLevel, so first-time listeners see already-reset state.
        SendEventPlayerStartingLevelFirstTime();
    }

    // -------------------------------------

    public void PlayMusicForLimitedTime(int track, float duration)
    {
        // A replayed track plays for its new duration: the earlier timed stop is cancelled
        if (m_StopMusicCoroutine != null)
        {
            StopCoroutine(m_StopMusicCoroutine);
        }

        if (track == 1)
        {
            SetAudioState(true, m_AudioSource_Music1, 1.0f);
            SetAudioState(false, m_AudioSource_Music2, 3.0f);
            m_StopMusicCoroutine = StartCoroutine(StopMusicAfterTime(m_AudioSource_Music1, duration));
        }

        if (track == 2)
        {
            SetAudioState(true, m_AudioSource_Music2, 1.0f);
            SetAudioState(false, m_AudioSource_Music1, 3.0f);
            m_StopMusicCoroutine = StartCoroutine(StopMusicAfterTime(m_AudioSource_Music2, duration));
        }
    }

    IEnumerator StopMusicAfterTime(AudioSource audioSource, float duration)
    {
        yield return new WaitForSeconds(duration);

        SetAudioState(false, audioSource, 2.0f);
    }

    public void SetAmbienceActiveState(bool active)
    {
        SetAudioState(active, m_AudioSource_Ambience, 3.0f);
    }

    public void SetAudioState(bool active, AudioSource audioSource, float fadeTime)
    {
        // Checking isPlaying avoids starting a second fade on a source that is already in the
        // requested state.
        if (active)
        {
            if (!audioSource.isPlaying)
            {
                StartCoroutine(AudioFadeOut.FadeIn(audioSource, fadeTime));
            }
        }
        else
        {
            if (audioSource.isPlaying)
            {
                StartCoroutine(AudioFadeOut.FadeOut(audioSource, fadeTime));
            }
        }
    }

    // -------------------------------------

    public void RestartLevel()
    {
        // Order matters: state is reset before OnPlayerReStartingLevel so listeners read the new
        // values, and OnReadyToSail comes last.
        m_CurrentDaysRemaining = m_InitialDays;
        m_CurrentGold = m_StartingGold;
        m_DistanceToDayRatio = m_DistanceToDayRatioPerPlaythrough[m_PlaythroughNum - 1];
        m_GameState = GameState.Normal;
        m_HasKey = false;
        m_HasSecondKey = false;
        m_TreasureState = TreasureState.Undiscovered;

        Debug.Log($"RestartLevel: Dist to day ratio: {m_DistanceToDayRatio}, currenDaysRemaining: {m_CurrentDaysRemaining}");

        // Also send event telling all other objects player is restarting level, so they can rest themselves
        SendEventPlayerReStartingLevel();

        // Update UI to reflect initial values
        HudManager.instance.UpdateTotalDaysLeft(m_CurrentDaysRemaining);
        HudManager.instance.UpdateGoldLeft(m_CurrentGold, 0);

        // Restore previous camera pos and zoom, for in case it was moved during previous game
        ResumeMapMode();

        // Send event so boat can sail again
        if (OnReadyToSail != null)
        {
            OnReadyToSail.Invoke();
        }
    }

    // -------------------------------------

    public void SeaMonsterAttacked()
    {
        RanOutOfTime(CauseOfFail.SeaMonsterAttack);
    }

    private void RanOutOfTime(CauseOfFail causeOfFail)
    {
        // Once m_PlaythroughNum reaches m_MaxPlaythroughsTillFail (3 by default), the
        // final-playthrough event fires instead of the normal one; despite the name this also
        // covers sea monster attacks.
        if (m_PlaythroughNum >= m_MaxPlaythroughsTillFail)
        {
            if (OnRunningOutOfTimeFinalPlaythrough != null)
            {
                OnRunningOutOfTimeFinalPlaythrough(causeOfFail);
            }
        }
        else
        {
            if (OnRunningOutOfTime != null)
            {
                OnRunningOutOfTime(causeOfFail);
            }
        }
    }
    // -------------------------------------

    // Input is cost in days
    public bool CheckIfEnoughTimeForAction(int cost)
    {
        if (cost <= m_CurrentDaysRemaining)
        {
            return true;
        }

        return false;
    }

    // Input is cost in gold
    public bool CheckIfEnoughMoneyForAction(int cost)
    {
        if (cost <= m_CurrentGold)
        {
            return true;
        }

        return false;
    }

    // -------------------------------------

    private void HandleEventBoatArrivedAtLocation(Location location)
    {
        m_CurrentlyTargetedLocation = location;

        // Zoom in over the island; ResumeMapMode undoes this
        Camera.main.orthographicSize = m_CamZoomLandingAtIsland;
        Camera.main.transform.position = new Vector3(location.transform.position.x, m_CameraPosInitial.y, location.transform.position.z * m_CamMoveInZFactor);
    }

    private void HandleEventFailedGame(CauseOfFail causeOfFail)
    {
        // Incremented before the state check, so every failure advances the playthrough and the
        // next RestartLevel picks the next day ratio.
        m_PlaythroughNum++;

        if (m_GameState == GameState.Normal)
        {
            Debug.Log("Failed! Cause of failure: " + causeOfFail);

            switch (causeOfFail)
            {
                case CauseOfFail.RanOutOfTime:
                    // With the debug flag set, a time failure still advances the playthrough but
                    // skips the restart.
                    if (!m_DebugIgoreFailFromTime)
                    {
                        RestartLevel();
                    }
                    break;
                case CauseOfFail.SeaMonsterAttack:
                    RestartLevel();
                    break;
                default:
                    Debug.LogWarning("Cause of fail not handled: " + causeOfFail);
                    break;
            }
        }
    }

    public void SendEventPlayerReStartingLevel()
    {
        if (OnPlayerReStartingLevel != null)
        {
            OnPlayerReStartingLevel();
        }
    }

    public void SendEventPlayerStartingLevelFirstTime()
    {
        if (OnPlayerStartingLevelFirstTime != null)
        {
            OnPlayerStartingLevelFirstTime();
        }
    }

    public void SendEventStartSequenceFinished()
    {
        if (OnStartSequenceFinished != null)
        {
            OnStartSequenceFinished();
        }
    }
}
