/*
 * Each map location is clickable, and its actions and rewards go through the LevelManager
 * singleton. A mouse release that is not over UI and not on the boat's current location raises
 * OnLocationClicked. DoLocationAction charges gold or days according to m_ActionType and marks the
 * location as done. DoContinue pays out its day and gold results, then zeroes them so they are
 * given only once. On each level restart the location hides its boat marker and returns to the
 * not-done state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Location : MonoBehaviour
{
    public int m_LocationId = -1;
    [HideInInspector]
    public int m_NumTimesDoneActionAtLocation;
    [HideInInspector]
    public LocationState m_LocationState;
    [HideInInspector]
    public int m_BaseDaysToGetThere;
    [HideInInspector]
    public ActionType m_ActionType;
    [HideInInspector]
    public int m_CostToDoAction;
    [HideInInspector]
    public int m_ResultDays;
    [HideInInspector]
    public int m_ResultGold;
    public Transform m_BoatMarker;
    [HideInInspector]
    public string m_LocationName;
    [HideInInspector]
    public string m_Description;
    [HideInInspector]
    public string m_Question;
    [HideInInspector]
    public string m_ResultOfAction;

    public delegate void LocationAction(Location location);
    public static event LocationAction OnLocationClicked;

    private void Start()
    {
        LevelManager.OnPlayerReStartingLevel += HandleEventPlayerReStartingLevel;
    }

    private void OnDestroy()
    {
        LevelManager.OnPlayerReStartingLevel -= HandleEventPlayerReStartingLevel;
    }

    private void OnMouseUp()
    {
        // Check if pointer is over a UI element that would block this event
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            // Compares ids, not references, so the boat's current location must already be set
            // before any click can be handled.
            if (m_LocationId != LevelManager.instance.m_BoatNavigator.m_CurrentLocation.m_LocationId)
            {
                if (OnLocationClicked != null)
                {
                    OnLocationClicked(this);
                }
            }
            else
            {
                Debug.Log("Clicked on same island that we're docked at already");
            }
        }
    }

    public virtual void DoLocationAction()
    {
        switch (m_ActionType)
        {
            case ActionType.Payment:
                // The cost is negated, so gold goes down; EarnOrTakeGold clamps at 0, so a cost of
                // 30 with 10 gold leaves 0.
                LevelManager.instance.EarnOrTakeGold(-m_CostToDoAction);
                break;
            case ActionType.Time:
                LevelManager.instance.PassTime(m_CostToDoAction);
                break;
            default:
                break;
        }

        // The state change and the counter increment happen for every action type, including the
        // default one that costs nothing.
        m_LocationState = LocationState.DoneAction;
        m_NumTimesDoneActionAtLocation++;

        Debug.Log("location action done for : " + name);
    }

    public virtual bool DoContinue()
    {
        if (m_ResultDays != 0)
        {
            // Found a hint on an island with no exterior guardian
            if (m_ResultDays == 999)
            {
                // A result of 999 reveals the marker for the first item not yet held, in the order
                // key, second key, treasure; if all are held, nothing spawns.
                if (!LevelManager.instance.m_HasKey)
                {
                    Location loc = LocationManager.instance.FindIslandOfType(IslandType.Key);
                    LocationManager.instance.SpawnKeyMarker(loc);
                }
                else if (!LevelManager.instance.m_HasSecondKey)
                {
                    Location loc = LocationManager.instance.FindIslandOfType(IslandType.SecondKey);
                    LocationManager.instance.SpawnSecondKeyMarker(loc);
                }
                else if (LevelManager.instance.m_TreasureState == TreasureState.Undiscovered)
                {
                    Location loc = LocationManager.instance.FindIslandOfType(IslandType.Treasure);
                    LocationManager.instance.SpawnTreasureMarker(loc);
                }
            }
            else
            {
                // The value is negated, so a positive result adds days: a result of 3 raises the
                // remaining days by 3, and a negative result takes days away.
                LevelManager.instance.PassTime(-m_ResultDays);
            }
        }
        if (m_ResultGold != 0)
        {
            LevelManager.instance.EarnOrTakeGold(m_ResultGold);
        }

        // Reset result vars so they offer no reward should player land on island again
        m_ResultDays = 0;
        m_ResultGold = 0;

        Debug.Log("done continue action for location");

        // This base version always returns true, so ChooseContinueOnCurrentLocation always goes on
        // to check the time and resume map mode.
        return true;
    }

    public void SetColliderActiveState(bool active)
    {
        Collider col = GetComponent<Collider>();
        // If there is no collider, nothing happens.
        if (col)
        {
            col.enabled = active;
        }
    }

    private void HandleEventPlayerReStartingLevel()
    {
        Util.SetVisible(m_BoatMarker.gameObject, false);

        // Set location back to not done action
        m_LocationState = LocationState.NotDoneAction;
    }
}
