/*
 * Plain enumerations shared by the game's scripts for game, location and treasure progress, island
 * and connection kinds, failure causes, and action payment.
 */
using UnityEngine;

public enum GameState
{
    Normal,
    ShipMoving
}

public enum LocationState
{
    NotDoneAction,
    DoneAction,
}

public enum IslandType
{
    Normal,
    Treasure,
    Key,
    SecondKey
}

public enum ConnectionType
{
    Nothing,
    StormCloud,
    Pirates,
    SeaMonster
}

public enum CauseOfFail
{
    RanOutOfTime,
    SeaMonsterAttack
}

public enum ActionType
{
    Payment,
    Time
}

/// <summary>
/// The popup has text only for the first three values; Collected falls back to the location's own
/// text.
/// </summary>
public enum TreasureState
{
    Undiscovered,
    Discovered,
    DugUp,
    Collected
}
