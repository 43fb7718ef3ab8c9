using UnityEngine;

/// <summary>
/// A location with a role given by LocationManager: the keys and the treasure are found on islands.
/// </summary>
public class Island : Location
{
    public static event LocationAction FoundTreasure;
    public static event LocationAction ReloadLocationOptions;

    [HideInInspector]
    public IslandType m_IslandType;

    public override void DoLocationAction()
    {
        base.DoLocationAction();

        LevelManager levelManager = LevelManager.instance;

        switch (m_IslandType)
        {
            case IslandType.Key:
                levelManager.m_HasKey = true;
                break;
            case IslandType.SecondKey:
                levelManager.m_HasSecondKey = true;
                break;
            case IslandType.Treasure:
                // The treasure moves on one step at a time, and only with the tool that step needs
                if (levelManager.m_TreasureState == TreasureState.Undiscovered)
                {
                    levelManager.m_TreasureState = TreasureState.Discovered;
                }
                else if (levelManager.m_TreasureState == TreasureState.Discovered && levelManager.m_HasSecondKey)
                {
                    levelManager.m_TreasureState = TreasureState.DugUp;
                }
                else if (levelManager.m_TreasureState == TreasureState.DugUp && levelManager.m_HasKey)
                {
                    levelManager.m_TreasureState = TreasureState.Collected;
                }
                break;
        }
    }

    /// <summary>
    /// On the treasure island the player stays while there is a next step they can take.
    /// </summary>
    public override bool DoContinue()
    {
        if (m_IslandType == IslandType.Treasure)
        {
            LevelManager levelManager = LevelManager.instance;

            if (levelManager.m_TreasureState == TreasureState.Collected)
            {
                if (FoundTreasure != null)
                {
                    FoundTreasure(this);
                }
                return false;
            }

            if ((levelManager.m_TreasureState == TreasureState.Discovered && levelManager.m_HasSecondKey) ||
                (levelManager.m_TreasureState == TreasureState.DugUp && levelManager.m_HasKey))
            {
                if (ReloadLocationOptions != null)
                {
                    ReloadLocationOptions(this);
                }
                return false;
            }
        }

        return base.DoContinue();
    }
}
