// Stand-in for Unity's plain components (Animator, Animation, AudioSource, ParticleSystem, Camera,
// Light, TextMesh, renderers, Sprite) and the UI (Text, Image, Button): they keep their state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Animator : Behaviour
    {
        // The stand-in's own: the last trigger set.
        public string lastTrigger;

        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Animation : Behaviour
    {
        // The stand-in's own: what was played last ("" for the default clip).
        public string lastPlayed;

        public bool isPlaying { get; private set; }

        public bool Play() { return Play(""); }

        public bool Play(string animation)
        {
            lastPlayed = animation;
            isPlaying = true;
            return true;
        }

        public void Stop() { isPlaying = false; }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which resets the animation's time to its start.
        /// </summary>
        public void Rewind() { }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Stop is called, unlike Unity, where it turns false once
        /// the clip has finished.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public bool orthographic = true;
        public float fieldOfView = 60;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (Action call in listeners) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
