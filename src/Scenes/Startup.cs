using GlobalManagers;
using StandIn;
using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// The game's start: registers the scenes with the host, which loads Splash first. Unity
    /// would read them from scene files; here the project builds them in code.
    /// </summary>
    public static class Startup
    {
        public const string SplashSceneName = "Splash";
        public const string GameSceneName = "Game";
        public const string HapticsSceneName = "Haptics";

        public static void RegisterScenes()
        {
            Host.RegisterScene(SplashSceneName, BuildSplash);
            Host.RegisterScene(GameSceneName, GameScene.Build);
            Host.RegisterScene(HapticsSceneName, BuildHaptics);
        }

        private static void BuildSplash()
        {
            SceneBuilder.Create("NextSceneLoader").AddComponent<NextSceneLoader>().Set("nextSceneName", GameSceneName);
        }

        private static void BuildHaptics()
        {
            SceneBuilder.Create("HapticFeedbackExample").AddComponent<iOSHapticFeedbackExample>();
        }
    }
}
