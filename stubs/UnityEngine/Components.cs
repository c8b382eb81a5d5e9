// Stand-in for UnityEngine's rendering, audio, animation and canvas components and assets, written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera in an active GameObject tagged "MainCamera"; else null.</summary>
        public static Camera main =>
            FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class Material : Object { }

    public class Mesh : Object { }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    /// <summary>Plays nothing: each play prints "Play clip NAME" and sets isPlaying until Stop.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        [NonSerialized] private bool _playing;

        public bool isPlaying => _playing;

        public void PlayOneShot(AudioClip clip) { Start(clip, ""); }

        public void PlayScheduled(double time)
        {
            Start(clip, " at " + time.ToString(CultureInfo.InvariantCulture));
        }

        public void Stop() { _playing = false; }

        private void Start(AudioClip toPlay, string when)
        {
            if (toPlay == null) return;
            Console.Out.WriteLine("Play clip " + toPlay.name + when);
            _playing = true;
        }
    }

    /// <summary>Prints "Trigger NAME".</summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
            Console.Out.WriteLine("Trigger " + name);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
