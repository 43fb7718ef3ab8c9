using UnityEngine;

// place in scene on any gameobject (one in scene). Holds every Connection in the scene
public class ConnectionManager : MonoBehaviour
{
    private Connection[] m_Connections;

    private static ConnectionManager _instance = null;

    public static ConnectionManager instance { get { return _instance; } }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this.gameObject);
        }

        m_Connections = FindObjectsOfType<Connection>();
    }

    public bool DoTheseLocationsConnect(Location locationA, Location locationB)
    {
        return FindConnection(locationA, locationB) != null;
    }

    /// <summary>
    /// The connection from the boat's location to the given one; true when a guardian watches it.
    /// </summary>
    public bool DoesAnActiveConnectionExistToLocation(Location location, out Connection connection)
    {
        connection = FindConnection(LevelManager.instance.m_BoatNavigator.m_CurrentLocation, location);

        return connection != null && connection.m_ConnectionType != ConnectionType.Nothing;
    }

    // Either way round
    private Connection FindConnection(Location locationA, Location locationB)
    {
        foreach (Connection connection in m_Connections)
        {
            if ((connection.m_LocationA == locationA && connection.m_LocationB == locationB) ||
                (connection.m_LocationA == locationB && connection.m_LocationB == locationA))
            {
                return connection;
            }
        }

        return null;
    }
}
