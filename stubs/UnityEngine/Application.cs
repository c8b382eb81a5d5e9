// Stand-in for UnityEngine's Debug, Application, WWW and GUI, written from the scripts' calls: output goes to the console.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Each message is printed as a line on Console.Out.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>Raised by Quit, for the host to stop its loop.</summary>
        public static event Action OnQuit;

        /// <summary>True once Quit was called.</summary>
        public static void Quit()
        {
            OnQuit?.Invoke();
        }

        /// <summary>Prints "Open URL: url" instead of opening it.</summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("Open URL: " + url); }
    }

    public class WWW
    {
        /// <summary>URL-encodes s; spaces become '+'.</summary>
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public static class GUI
    {
        /// <summary>The texts labelled this frame; the host prints and clears them each frame.</summary>
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text) { labels.Add(text); }
    }
}
