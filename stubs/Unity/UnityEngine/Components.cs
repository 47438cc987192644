// Stand-in for the Unity engine: Camera (orthographic mapping), Canvas, ParticleSystem, LineRenderer and the asset types Sprite, TextAsset, AudioClip (blank placeholders).
namespace UnityEngine
{
    // an orthographic camera looking along +z; its rotation is ignored by the mapping
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * Screen.width / Screen.height;
            // Every camera maps as orthographic here and the whole screen is used, while Unity's
            // version follows the camera's projection and its viewport rect.
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfW, c.y + (p.y / Screen.height * 2 - 1) * halfH, c.z + p.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class LineRenderer : Component
    {
    }

    // plays for startDelay + max(duration, startLifetime) unless it loops
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private float m_StartDelay;
        [SerializeField] private float m_StartLifetime = 1f;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private float m_RateOverDistance;
        private float m_PlayedAt = -1f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool isPlaying
        {
            get { return m_PlayedAt >= 0 && (m_Loop || Time.time - m_PlayedAt < m_StartDelay + Mathf.Max(m_Duration, m_StartLifetime)); }
        }

        public void Play()
        {
            m_PlayedAt = Time.time;
        }

        /// <summary>
        /// Clear does nothing here because no particles are simulated, while Unity removes the live
        /// particles.
        /// </summary>
        public void Clear()
        {
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public float startDelayMultiplier
            {
                get { return m_System.m_StartDelay; }
                set { m_System.m_StartDelay = value; }
            }

            public float startLifetimeMultiplier
            {
                get { return m_System.m_StartLifetime; }
                set { m_System.m_StartLifetime = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }

            public float rateOverDistanceMultiplier
            {
                get { return m_System.m_RateOverDistance; }
                set { m_System.m_RateOverDistance = value; }
            }
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
