// The scenes as the Unity project holds them, built in code for the engine stand-in.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        // The level reached; the match-3 board (not in this code) would set it.
        public static int Level = 1;

        public static void RegisterAll()
        {
            Engine.RegisterScene("main", Main);
            Engine.RegisterScene("Loading", Loading);
            Engine.RegisterScene("game", Game);
            Engine.RegisterScene("share", Share);
            Engine.RegisterScene("social", Social);
        }
    }
}
