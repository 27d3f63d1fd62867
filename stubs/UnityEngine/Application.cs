// Stand-in for Unity's UnityEngine.Application, RuntimePlatform and Screen (fixed portrait phone screen).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static readonly List<string> OpenedURLs = new List<string>();   // stand-in only: every URL the game opened
        public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("[OpenURL] " + url); }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;   // setter: stand-in only
        public static bool isPlaying => true;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
