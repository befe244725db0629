// Stand-in for Unity's runtime services (UnityEngine: Time, Input, KeyCode, Debug, AudioSource,
// AudioClip, LineRenderer, Material, Shader, ParticleSystem, AsyncOperation). It is not Unity:
// nothing is drawn or heard; the values are held so the scripts and the host can read them.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Host.c_frameTime;

        public static float fixedDeltaTime => Host.c_frameTime;
    }

    public enum KeyCode
    {
        None,
        R
    }

    /// <summary>
    /// Reads what the host set for the current frame; a press is down for that frame only.
    /// </summary>
    public static class Input
    {
        internal static float m_horizontal;
        internal static float m_vertical;
        internal static string m_button;
        internal static KeyCode m_key;

        public static float GetAxisRaw(string p_axisName)
        {
            return p_axisName == "Horizontal" ? m_horizontal : p_axisName == "Vertical" ? m_vertical : 0;
        }

        public static bool GetButtonDown(string p_buttonName)
        {
            return m_button == p_buttonName;
        }

        public static bool GetKeyDown(KeyCode p_key)
        {
            return p_key != KeyCode.None && m_key == p_key;
        }
    }

    public static class Debug
    {
        public static void Log(object p_message)
        {
            Console.WriteLine(p_message);
        }

        public static void LogWarning(object p_message)
        {
            Console.WriteLine($"Warning: {p_message}");
        }

        public static void LogError(object p_message)
        {
            Console.WriteLine($"Error: {p_message}");
        }

        public static void DrawRay(Vector3 p_start, Vector3 p_direction, Color p_color, float p_duration = 0)
        {
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        /// <summary>
        /// The clip that Play last started; nothing is heard.
        /// </summary>
        public AudioClip lastPlayed { get; private set; }

        public void Play()
        {
            lastPlayed = clip;
        }
    }

    public sealed class Shader
    {
        private Shader()
        {
        }

        public static Shader Find(string p_name)
        {
            return new Shader();
        }
    }

    public sealed class Material : Object
    {
        public Material(Shader p_shader)
        {
        }
    }

    public sealed class LineRenderer : Component
    {
        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public Material material { get; set; }

        public Gradient colorGradient { get; set; } = new Gradient();

        /// <summary>
        /// Nothing is drawn, so the points are not kept.
        /// </summary>
        public void SetPositions(Vector3[] p_positions)
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        private MinMaxCurve m_rateOverTime;

        /// <summary>
        /// A copy of the module still writes to its system, as in Unity.
        /// </summary>
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            private readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem p_system)
            {
                m_system = p_system;
            }

            public MinMaxCurve rateOverTime
            {
                get => m_system.m_rateOverTime;
                set => m_system.m_rateOverTime = value;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float p_constant)
            {
                return new MinMaxCurve { constant = p_constant };
            }
        }
    }

    public sealed class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
