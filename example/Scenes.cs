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

        // The managers the menu and the map hold: LevelManager at the level reached, InitScript, SoundBase.
        static void Managers()
        {
            LevelManager levelManager = Ui.Obj("LevelManager", null).AddComponent<LevelManager>();
            levelManager.currentLevel = Level;
            levelManager.gameStatus = GameState.Map;
            Ui.Obj("InitScript", null).AddComponent<InitScript>();
            GameObject soundBase = Ui.Obj("SoundBase", null);
            soundBase.AddComponent<AudioSource>();
            SoundBase sounds = soundBase.AddComponent<SoundBase>();
            sounds.click = new AudioClip();
            sounds.SpinSound = new AudioClip();
        }
    }
}
