/*
 * Moves the boat between locations. A click is accepted only after LevelManager's ready-to-sail
 * event, and only when a route exists and the gold and days can be paid. The costs are then spent
 * and a coroutine moves the boat to the target's boat marker, sets the current location and raises
 * ArrivedAtLocation. A restart puts the boat back at its start location.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// On the boat: sails it to a clicked location when the trip can be paid, and docks it there.
/// </summary>
public class BoatNavigator : MonoBehaviour
{
    public delegate void BoatNavigatorAction(Location location);
    public static event BoatNavigatorAction ArrivedAtLocation;

    [SerializeField]
    private Location m_StartLocation;
    [SerializeField]
    private float m_SailSpeed = 5.0f;

    [HideInInspector]
    public Location m_CurrentLocation;

    // Set by each OnReadyToSail and spent by the trip that follows it
    private bool m_ReadyToSail;

    private void Start()
    {
        // Registering here lets ConnectionManager read the boat's current location through
        // LevelManager. Because of this, LevelManager.instance must already be set when Start
        // runs.
        LevelManager.instance.m_BoatNavigator = this;

        LevelManager.OnPlayerReStartingLevel += HandleEventPlayerReStartingLevel;
        LevelManager.OnReadyToSail += HandleEventReadyToSail;
        Location.OnLocationClicked += HandleEventLocationClicked;
    }

    /// <summary>
    /// The events are static and outlive this object, so the handlers are removed here.
    /// </summary>
    private void OnDestroy()
    {
        LevelManager.OnPlayerReStartingLevel -= HandleEventPlayerReStartingLevel;
        LevelManager.OnReadyToSail -= HandleEventReadyToSail;
        Location.OnLocationClicked -= HandleEventLocationClicked;
    }

    // Days to sail there: the further away, the more days
    public int GetBaseCostToSailToLocation(Location location)
    {
        float distance = Vector3.Distance(m_CurrentLocation.m_BoatMarker.position, location.m_BoatMarker.position);

        // The cost is rounded up. For example, start (0,-6) to Island6 (-1,0) is 6.08 units; at a
        // ratio of 0.5 that gives ceil(3.04) = 4 days.
        return Mathf.CeilToInt(distance * LevelManager.instance.m_DistanceToDayRatio);
    }

    private void HandleEventPlayerReStartingLevel()
    {
        m_CurrentLocation = m_StartLocation;
        transform.position = m_StartLocation.m_BoatMarker.position;
    }

    private void HandleEventReadyToSail()
    {
        m_ReadyToSail = true;
    }

    private void HandleEventLocationClicked(Location location)
    {
        // The flag is cleared as soon as a trip is paid or the sea monster attacks, so clicks made
        // while sailing are ignored.
        if (!m_ReadyToSail)
        {
            Debug.Log("Boat is not ready to sail");
            return;
        }

        if (!ConnectionManager.instance.DoTheseLocationsConnect(m_CurrentLocation, location))
        {
            Debug.Log("No route from " + m_CurrentLocation.name + " to " + location.name);
            return;
        }

        int costInDays = GetBaseCostToSailToLocation(location);
        int costInGold = 0;

        Connection connection;
        if (ConnectionManager.instance.DoesAnActiveConnectionExistToLocation(location, out connection))
        {
            // A sea monster ends the attempt before any cost is checked or paid. LevelManager
            // handles the attack.
            if (connection.m_ConnectionType == ConnectionType.SeaMonster)
            {
                m_ReadyToSail = false;
                LevelManager.instance.SeaMonsterAttacked();
                return;
            }

            // A failed gold or days check leaves m_ReadyToSail set, so the player can click
            // another location.
            if (!LevelManager.instance.IsPurchasePossible(connection.m_CostToGetPastGold))
            {
                Debug.Log("Not enough gold to get past the " + connection.m_ConnectionType);
                return;
            }

            // Example: the storm route from the start (0,-6) to Island7 (4,-1) is 6.40 units. That
            // gives ceil(3.2) = 4 days, plus 3 storm days, for 7 days in all.
            costInDays += connection.m_CostToGetPastDays;
            costInGold = connection.m_CostToGetPastGold;
        }

        if (!LevelManager.instance.CheckIfEnoughTimeForAction(costInDays))
        {
            Debug.Log("Not enough days to sail to " + location.name + ": " + costInDays + " needed");
            return;
        }

        m_ReadyToSail = false;
        LevelManager.instance.PassTime(costInDays);
        // Gold is taken by passing a negative amount, which is 0 on an unguarded route.
        LevelManager.instance.EarnOrTakeGold(-costInGold);

        StartCoroutine(CR_SailToLocation(location));
    }

    IEnumerator CR_SailToLocation(Location location)
    {
        Vector3 target = location.m_BoatMarker.position;

        // The loop can test for exactly 0 because MoveTowards returns the target itself once it is
        // within one step of m_SailSpeed * deltaTime.
        while (Vector3.Distance(transform.position, target) > 0f)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, m_SailSpeed * Time.deltaTime);
            yield return null;
        }

        // Dock
        m_CurrentLocation = location;

        if (ArrivedAtLocation != null)
        {
            ArrivedAtLocation(location);
        }
    }
}
