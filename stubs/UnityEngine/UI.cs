// Stand-in for the Unity engine, which can't run here: UI parts and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }

    public class Image : Component { public Color color; }

    public class Slider : Component { public float value; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<int, Action> Builders = new();
        internal static int Next = -1;
        public static void LoadScene(int sceneBuildIndex) => Next = sceneBuildIndex;
    }
}
