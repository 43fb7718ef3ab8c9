/*
 * Fills in and shows a location popup whenever the boat arrives somewhere or an island raises
 * ReloadLocationOptions, and hides it when the level restarts. Two child groups take turns: the
 * arrival view holds the question, cost and buttons, and the after-choice view holds the result;
 * ShowResultOfChoice switches from the first to the second. Text comes from the Location's own
 * fields unless the location is an Island that is already done (and not the treasure island), or
 * is the treasure island in its Undiscovered, Discovered or DugUp state. In those cases the text
 * depends on LevelManager's treasure state and key flags. The Yes button is disabled when
 * LevelManager reports too little gold or time for the cost. Handlers subscribe to static events
 * in Start and unsubscribe in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup : UIGroup
{
    [SerializeField] Text m_Title;
    [SerializeField] Text m_Description;
    [SerializeField] Text m_Question;
    [SerializeField] Text m_Cost;
    [SerializeField] Button m_ButtonYes;
    [SerializeField] Button m_ButtonNo;
    [SerializeField] Text m_Result;
    [SerializeField] Text m_CurrencyChange;

    /// <summary>
    /// Every handler here turns one of these two groups on and the other off, so only one view
    /// shows at a time.
    /// </summary>
    [SerializeField] UIGroup m_UIGroup_ArriveAtLocation;
    [SerializeField] UIGroup m_UIGroup_AfterChoice;

    /// <summary>
    /// Arrival and island reload share one handler, so a reload redraws the popup exactly as an
    /// arrival would.
    /// </summary>
    void Start()
    {
        LevelManager.OnPlayerReStartingLevel += HandleEventPlayerReStartingLevel;
        BoatNavigator.ArrivedAtLocation += HandleEventBoatArrivedAtLocation;
        Island.ReloadLocationOptions += HandleEventBoatArrivedAtLocation;
    }

    /// <summary>
    /// The events are static, so without these removals they would keep calling into this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        LevelManager.OnPlayerReStartingLevel -= HandleEventPlayerReStartingLevel;
        BoatNavigator.ArrivedAtLocation -= HandleEventBoatArrivedAtLocation;
        Island.ReloadLocationOptions -= HandleEventBoatArrivedAtLocation;
    }

    /// <summary>
    /// Hides the whole popup but resets the children to the arrival view, so the next arrival
    /// starts on the question.
    /// </summary>
    void HandleEventPlayerReStartingLevel()
    {
        SetActiveState(false);
        m_UIGroup_ArriveAtLocation.SetActiveState(true);
        m_UIGroup_AfterChoice.SetActiveState(false);
    }

    /// <summary>
    /// Only swaps the views; all result text was already written when the location was shown.
    /// </summary>
    public void ShowResultOfChoice()
    {
        m_UIGroup_ArriveAtLocation.SetActiveState(false);
        m_UIGroup_AfterChoice.SetActiveState(true);
    }

    void HandleEventBoatArrivedAtLocation(Location location)
    {
        // Both buttons are re-enabled first because an earlier visit may have disabled Yes; the
        // cost check at the end can disable it again.
        m_ButtonYes.interactable = true;
        m_ButtonNo.interactable = true;

        SetActiveState(true);
        m_UIGroup_ArriveAtLocation.SetActiveState(true);
        m_UIGroup_AfterChoice.SetActiveState(false);

        // Locations without an Island component skip the island checks and use their own text.
        Island island = location.GetComponent<Island>();
        bool useLocationText = true;

        if(island != null)
        {
            //Check if the player has already been here and done all possible actions
            if(island.m_LocationState == LocationState.DoneAction && island.m_IslandType != IslandType.Treasure)
            {
                // A finished island opens straight on the result view with "Already searched", so
                // the question and buttons are never shown.
                m_Title.text = location.m_LocationName;
                m_Description.text = location.m_Description;
                m_Question.text = location.m_Question;
                m_Result.text = "Already searched";
                m_UIGroup_ArriveAtLocation.SetActiveState(false);
                m_UIGroup_AfterChoice.SetActiveState(true);
                useLocationText = false;
            }
            else
            {
                // Normal, Key and SecondKey islands set nothing here, so useLocationText stays
                // true and the Location's fields are used.
                switch(island.m_IslandType)
                {
                    case IslandType.Normal:

                        break;

                    case IslandType.Key:

                        break;

                    case IslandType.SecondKey:

                        break;

                    case IslandType.Treasure:
                        
                        // For the treasure island, the text is chosen from the treasure state and
                        // whether the player holds the key and second key.
                        switch(LevelManager.instance.m_TreasureState)
                        {
                            case TreasureState.Undiscovered:
                                // With the second key the result is the four-line verse; without
                                // it, two more lines say a digging tool is needed.
                                if (LevelManager.instance.m_HasSecondKey == true)
                                {
                                    m_Title.text = location.m_LocationName;
                                    m_Description.text = location.m_Description;
                                    m_Question.text = location.m_Question;
                                    m_Result.text = "Trees reach to the clouds, turning day into night,\nYou come across a tomb, and remember the sight.\nThe walls have your notes and you begin to wonder,\nHow could you forget this was where you hid your plunder?";
                                }
                                else
                                {
                                    m_Title.text = location.m_LocationName;
                                    m_Description.text = location.m_Description;
                                    m_Question.text = location.m_Question;
                                    m_Result.text = "Trees reach to the clouds, turning day into night,\nYou come across a tomb, and remember the sight.\nThe walls have your notes and you begin to wonder,\nHow could you forget this was where you hid your plunder?\nAfter digging for hours and feeling like a fool, \nYou realise to get it out, you’re going to need a tool.";
                                }
                                
                                useLocationText = false;
                                break;

                            case TreasureState.Discovered:
                                // The second key lets the chest be dug out; m_HasKey then picks
                                // whether the result also asks where the key was hidden.
                                if(LevelManager.instance.m_HasSecondKey == true)
                                {
                                    m_Title.text = location.m_LocationName;
                                    m_Description.text = "Under the dirt of the tomb lies your aging chest,\nFor countless years, it has been left here to rest.";
                                    m_Question.text = "Dig out the chest?";

                                    if (LevelManager.instance.m_HasKey == true)
                                    {
                                        m_Result.text = "You dig and drag it from where it was put,\nBut the ancient chest is locked shut.";
                                    }
                                    else
                                    {
                                        m_Result.text = "You dig and drag it from where it was put,\nBut the ancient chest is completely locked shut.\nToo heavy to carry now that it’s free,\nWhich island was it that you hid the key?";
                                    }
                                }
                                else
                                {
                                    m_Title.text = location.m_LocationName;
                                    m_Description.text = "The chest lies buried under the room,\nWhatever made you put it so deep in this tomb?";
                                    m_Question.text = "Try to dig out the chest?";
                                    m_Result.text = "No matter how hard you try, you can’t get it to budge,\nYou'll need a tool for digging, if you want to give it a nudge.";
                                }
                                
                                useLocationText = false;
                                break;

                            case TreasureState.DugUp:
                                // Once the chest is dug up, m_HasKey decides between opening it
                                // and being told a key is required.
                                if(LevelManager.instance.m_HasKey == true)
                                {
                                    m_Title.text = location.m_LocationName;
                                    m_Description.text = "The treasure lies within your grasp,\nThe only thing remaining is to open the clasp.";
                                    m_Question.text = "Use key to open the chest?";
                                    m_Result.text = "The hinge groans loudly as you open the lid,\nTo this search finally, farewell you may bid.";
                                }
                                else
                                {
                                    m_Title.text = location.m_LocationName;
                                    m_Description.text = "There on the floor lies the ancient chest,\nIf only you could open it and end this quest.";
                                    m_Question.text = "Try to force open the lock by hand?";
                                    m_Result.text = "As hard as you try, still it lies shut on the floor,\nTo open the lock, you’ll need a key for sure.";
                                }
                                
                                useLocationText = false;
                                break;
                        }
                        break;
                }
            }
        }

        // This is the fallback for non-islands, island types with no special text, and the
        // Collected treasure state.
        if(useLocationText)
        {
            m_Title.text = location.m_LocationName;
            m_Description.text = location.m_Description;
            m_Question.text = location.m_Question;
            m_Result.text = location.m_ResultOfAction;
        }

        // Only positive values get a "+", because negative numbers already print their own "-".
        string resultDaysSign = string.Empty;
        string resultGoldSign = string.Empty;

        if(location.m_ResultDays > 0)
        {
            resultDaysSign = "+";
        }
        
        if(location.m_ResultGold > 0)
        {
            resultGoldSign = "+";
        }

        // A days value of 999 makes all three tests fail, so the currency line is left empty. For
        // example, gold -20 and days 3 gives "-20 Gold,  +3 Days", and gold 0 with days -2 gives
        // "-2 Days".
        if(location.m_ResultDays != 0 && location.m_ResultGold != 0 && location.m_ResultDays != 999)
        {
            m_CurrencyChange.text = resultGoldSign + location.m_ResultGold.ToString() + " Gold,  " + resultDaysSign + location.m_ResultDays.ToString() + " Days";
        }
        else if(location.m_ResultDays != 0 && location.m_ResultGold == 0 && location.m_ResultDays != 999)
        {
            m_CurrencyChange.text = resultDaysSign + location.m_ResultDays.ToString() + " Days";
        }
        else if(location.m_ResultDays == 0 && location.m_ResultGold != 0 && location.m_ResultDays != 999)
        {
            m_CurrencyChange.text = resultGoldSign + location.m_ResultGold.ToString() + " Gold";
        }
        else
        {
            m_CurrencyChange.text = string.Empty;
        }

        // A zero cost shows no cost line and leaves Yes enabled.
        if(location.m_CostToDoAction == 0)
        {
            m_Cost.text = string.Empty;
        }
        else
        {
            bool hasEnoughCurrencyForAction = false;

            // The action type decides whether the cost is checked against gold or days. When
            // LevelManager reports too little, only Yes is disabled, so No stays usable. For
            // example, a Payment cost of 5 that cannot be met reads "Too dear (5 gold)".
            switch(location.m_ActionType)
            {
                case ActionType.Payment:
                    hasEnoughCurrencyForAction = LevelManager.instance.CheckIfEnoughMoneyForAction(location.m_CostToDoAction);

                    if(hasEnoughCurrencyForAction == false)
                    {
                        m_ButtonYes.interactable = false;
                        m_Cost.text = "Too dear (" + location.m_CostToDoAction.ToString() + " gold)";
                    }
                    else
                    {
                        m_Cost.text = "Cost: " + location.m_CostToDoAction.ToString() + " gold";
                    }
                    break;

                case ActionType.Time:
                    hasEnoughCurrencyForAction = LevelManager.instance.CheckIfEnoughTimeForAction(location.m_CostToDoAction);

                    if(hasEnoughCurrencyForAction == false)
                    {
                        m_ButtonYes.interactable = false;
                        m_Cost.text = "Too much (" + location.m_CostToDoAction.ToString() + " days)";
                    }
                    else
                    {
                        m_Cost.text = "Cost: " + location.m_CostToDoAction.ToString() + " days";
                    }
                    break;
            }
        }
    }
}
