/*
 * Drives the full-screen story panel. It reacts to LevelManager's start, restart and out-of-time
 * events and to Island.FoundTreasure by choosing the description text and which of the continue
 * button, try-again button and end text are shown. The retry button raises the static OnFailedGame
 * event. Each time the panel is switched on, the SetActiveState override also turns LevelManager's
 * ambience off and calls its PlayMusicForLimitedTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFullScreen : UIGroup
{
    //---------
    // Variables
    //---------

    [SerializeField]
    private Text m_Description;

    [SerializeField]
    private UIGroup m_UIGroup_ContinueButton;

    [SerializeField]
    private UIGroup m_UIGroup_TryAgainButton;

    [SerializeField]
    private Text m_Text_End;

    //-----------
    // EVENTS
    //----------

    public delegate void FullScreenAction(CauseOfFail causeOfFail);
    /// <summary>
    /// Static, so any listener receives it without holding a reference to this panel; it is raised
    /// only from PressRetryButton.
    /// </summary>
    public static event FullScreenAction OnFailedGame;

    //-----------
    // UNITY METHODS
    //-----------

    private void Start()
    {
        // Each subscription made here is removed in OnDestroy, so the static events do not call a
        // destroyed panel.
        LevelManager.OnPlayerStartingLevelFirstTime += HandleEventPlayerStartingLevelFirstTime;
        LevelManager.OnPlayerReStartingLevel += HandleEventPlayerReStartingLevel;
        LevelManager.OnRunningOutOfTime += HandleEventPlayerRanOutOfTime;
        LevelManager.OnRunningOutOfTimeFinalPlaythrough += HandleEventRanOutOfTimeFinalPlaythrough;
        Island.FoundTreasure += HandleEventFoundTreasure;
    }

    private void OnDestroy()
    {
        LevelManager.OnPlayerStartingLevelFirstTime -= HandleEventPlayerStartingLevelFirstTime;
        LevelManager.OnPlayerReStartingLevel -= HandleEventPlayerReStartingLevel;
        LevelManager.OnRunningOutOfTime -= HandleEventPlayerRanOutOfTime;
        LevelManager.OnRunningOutOfTimeFinalPlaythrough -= HandleEventRanOutOfTimeFinalPlaythrough;
        Island.FoundTreasure -= HandleEventFoundTreasure;
    }

    /// <summary>
    /// The null check skips the raise when nothing has subscribed to the static event.
    /// </summary>
    public void PressRetryButton()
    {
        if (OnFailedGame != null)
            OnFailedGame(CauseOfFail.RanOutOfTime);
    }


    //-----------
    // METHODS
    //----------

    private void HandleEventPlayerStartingLevelFirstTime()
    {
        // Only the description text is set here; the button groups keep whatever state they
        // already have.
        SetActiveState(true);
        m_Description.text = "Your days of fighting and pillaging are at an end," +
                                "\nThe time has come to recover your spoils my friend." +
                                "\nSet sail and be sure to pack enough supplies," +
                                "\nBut where exactly was it, that you hid your prize?";
    }

    /// <summary>
    /// Picks one of three outcomes by comparing m_PlaythroughNum with m_MaxPlaythroughsTillFail.
    /// For example, with a maximum of 3, playthroughs 1 and 2 get the slower-sailing note,
    /// playthrough 3 gets the warning, and playthrough 4 gets the ending with no buttons and the
    /// end text shown.
    /// </summary>
    private void HandleEventPlayerReStartingLevel()
    {
        //final playthrough
        if(LevelManager.instance.m_PlaythroughNum > LevelManager.instance.m_MaxPlaythroughsTillFail)
        {
            SetActiveState(true);
            m_UIGroup_ContinueButton.SetActiveState(false);
            m_UIGroup_TryAgainButton.SetActiveState(false);
            m_Text_End.enabled = true;
            m_Description.text = "Before the time comes to venture out once more," +
                "\nYour body degrades, never again leaving your shore." +
                "\nIn the final days you reflect upon your past," +
                "\nWas the prize worth the sacrifice if you weren’t going to last?";
        }

        else
        {
            m_UIGroup_ContinueButton.SetActiveState(true);
            m_UIGroup_TryAgainButton.SetActiveState(false);
            SetActiveState(true);
            if (LevelManager.instance.m_PlaythroughNum == LevelManager.instance.m_MaxPlaythroughsTillFail)
            {
                m_Description.text = "The days are long and cruel, the face in the mirror is not the same," +
                "\nIf feels this voyage may be your last, let it not be in vain.";
            }
            else
            {
                m_Description.text = "As the years drain away, your body weakens more." +
                "\nBut when the moment is right, you set off from your shore." +
                "\n" +
                "\n(Sailing now takes more time)";
            }
        }
    }

    /// <summary>
    /// Ends the game the same way as the final restart: both buttons are hidden and the end text is
    /// shown. The location argument is not used.
    /// </summary>
    private void HandleEventFoundTreasure(Location location)
    {
        SetActiveState(true);
        m_UIGroup_ContinueButton.SetActiveState(false);
        m_UIGroup_TryAgainButton.SetActiveState(false);
        m_Text_End.enabled = true;
        m_Description.text = "The jewels sparkle brightly as you return to your land" +
                                "\nBut so little time left, this wasn't planned." +
                                "\nYour health degrades, its over so soon..." +
                                "\nAnd you pass away alone, no one to share your fortune.";
    }

    /// <summary>
    /// Only RanOutOfTime and SeaMonsterAttack set a description, and the first of these adds the
    /// line about the key when LevelManager reports m_HasKey. Any other cause keeps the previous
    /// text, but the buttons still switch to try-again.
    /// </summary>
    private void HandleEventPlayerRanOutOfTime(CauseOfFail causeOfFail)
    {
        SetActiveState(true);

        switch(causeOfFail)
        {
            case CauseOfFail.RanOutOfTime:
                if(LevelManager.instance.m_HasKey)
                {
                    m_Description.text = "With only a few days of food left to stay alive," +
                                            "\nYour only option is to turn back if you want to survive." +
                                            "\nYou return the key to its place for safety’s sake," +
                                            "\nWouldn’t want the risk of another having a stake." +
                                            "\nStorms rage the bay, they seem to never end," +
                                            "\nUntil the chance arises again, patience is your friend.";
                }
                else
                {
                    m_Description.text = "With only a few days of food left to stay alive," +
                                            "\nYour only option is to turn back if you want to survive." +
                                            "\nStorms rage the bay, they seem to never end," +
                                            "\nUntil the chance arises again, patience is your friend.";
                }
                break;
            case CauseOfFail.SeaMonsterAttack:
                m_Description.text = "The giant Kraken takes no interest in devouring your ship," +
                                        "\nBut the waves he spawns demolish all with a single flip." +
                                        "\nYou barely make it back from whence you came," +
                                        "\nYou vow your return will not result in the same." +
                                        "\nStorms rage the bay, they seem to never end," +
                                        "\nUntil the opportunity arises again, patience is your friend.";
                break;
        }

        Debug.Log("Ran out of time message");

        m_UIGroup_ContinueButton.SetActiveState(false);
        m_UIGroup_TryAgainButton.SetActiveState(true);
    }

    /// <summary>
    /// UIGroup.Awake calls this through the virtual call as well, so a full-screen group marked
    /// active on startup reaches LevelManager.instance during Awake.
    /// </summary>
    public override void SetActiveState(bool switchOn)
    {
        base.SetActiveState(switchOn);

        // Switching off only hides the group; the ambience and music calls run only when the panel
        // is shown.
        if(switchOn == true)
        {
            LevelManager.instance.SetAmbienceActiveState(false);
            LevelManager.instance.PlayMusicForLimitedTime(1, 40);
        }
    }

    /// <summary>
    /// Shows a shorter message than the normal out-of-time case, with the same try-again button
    /// layout.
    /// </summary>
    private void HandleEventRanOutOfTimeFinalPlaythrough(CauseOfFail causeOfFail)
    {
        SetActiveState(true);
        m_Description.text = "With your only resources wearing thin," +
                                "\nYou turn back once more to from where you begin.";

        Debug.Log("Ran out of time on last playthrough");

        m_UIGroup_ContinueButton.SetActiveState(false);
        m_UIGroup_TryAgainButton.SetActiveState(true);
    }
}
