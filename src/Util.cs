using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class Util
{
    public static void SetVisible(GameObject gameObject, bool visible)
    {
        gameObject.SetActive(visible);
    }

    // Fisher-Yates shuffle, in place
    public static void Shuffle<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
