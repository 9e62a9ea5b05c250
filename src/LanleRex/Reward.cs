/*
 * Serializable reward entry holding a unit label, an integer amount and a sprite.
 */
using UnityEngine;

namespace LanleRex
{
    [System.Serializable]
    public class Reward
    {
        public string unit;
        public int reward;
        public Sprite sprite;
    }
}
