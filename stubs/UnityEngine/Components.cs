// Stand-in for Unity's UnityEngine: renderers, camera, particles, meshes, text mesh and audio, kept as plain data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(this.vertices); }
    }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get => m ?? (m = new Mesh()); set => m = value; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public int cullingMask = -1;
        /// <summary>
        /// Picks the first enabled Camera of any tag, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        bool playing = true;
        Color color = Color.white;
        float vx, vy;
        public bool isPlaying => playing;
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which counts the live particles.
        /// </summary>
        public int particleCount => 0;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => playing = false;
        public Color startColor { get => color; set => color = value; }
        public MainModule main => new MainModule { p = this };
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { p = this };

        public struct MainModule
        {
            internal ParticleSystem p;
            public MinMaxGradient startColor { get => p.color; set => p.color = value.color; }
        }
        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem p;
            public MinMaxCurve x { get => p.vx; set => p.vx = value.constant; }
            public MinMaxCurve y { get => p.vy; set => p.vy = value.constant; }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve { constant = f };
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts 1 s in this stub, unlike Unity, where length is the clip's real
        /// duration.
        /// </summary>
        public float length => 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        [NonSerialized] double start = double.NaN;
        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            start = Time.rt;
            Engine.Log?.Invoke("sound " + clip.name);
        }
        public void Stop() => start = double.NaN;
        public bool isPlaying => !double.IsNaN(start) && (loop || (Time.rt - start) * Math.Abs(pitch) < clip.length);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Shadow : Behaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }

    public class Mask : Behaviour { }
}
