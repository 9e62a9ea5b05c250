/*
 * Publishes the active level's state and number through the static THIS.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager THIS;
    public GameState gameStatus;
    public int currentLevel;

    void Awake()
    {
        THIS = this;
    }
}
