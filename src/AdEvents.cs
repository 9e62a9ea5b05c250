/*
 * Serializable record pairing a game state, an ad type and two integers.
 */
using UnityEngine;

[System.Serializable]
public class AdEvents
{
    public GameState gameEvent;
    public AdType adType;
    public int everyLevel;
    public int calls;
}
