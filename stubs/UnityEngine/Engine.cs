// Plain stand-in for the Unity engine: the static helpers that the scripts call, the scene loader
// that the host sets, and the empty UnityEngine.UI namespace.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        // Both ends included, as in the engine: a step of 1/2^24 from 0 to 1 inclusive.
        public static float Range(float min, float max)
        {
            return min + Generator.Next(0, (1 << 24) + 1) / (float) (1 << 24) * (max - min);
        }

        // Max excluded, as in the engine.
        public static int Range(int min, int max)
        {
            return Generator.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return Math.Clamp(value, min, max);
        }

        public static int CeilToInt(float f)
        {
            return (int) Math.Ceiling(f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the scene of the given index; set by the host.</summary>
        public static Action<int> Loader;

        public static void LoadScene(int sceneBuildIndex)
        {
            Loader(sceneBuildIndex);
        }
    }
}

namespace UnityEngine.UI
{
}
