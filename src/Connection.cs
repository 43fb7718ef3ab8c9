using UnityEngine;

/// <summary>
/// A sea route between two locations, set in the scene, that a guardian may watch over.
/// </summary>
public class Connection : MonoBehaviour
{
    public Location m_LocationA;
    public Location m_LocationB;
    public ConnectionType m_ConnectionType;
    public int m_CostToGetPastGold;
    public int m_CostToGetPastDays;
}
