/*
 * Contract for saving, loading and clearing a star count per level number.
 */
using UnityEngine;

public interface IMapProgressManager
{
    int LoadLevelStarsCount(int level);
    void SaveLevelStarsCount(int level, int starsCount);
    void ClearLevelProgress(int level);
}
