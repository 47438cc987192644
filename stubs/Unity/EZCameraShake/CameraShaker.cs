// Stand-in for EZ Camera Shake: a shaker that offsets its object by its live shake instances, fading them in and out.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        private float m_Magnitude;
        private float m_Roughness;
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;
        public bool DeleteOnInactive = true;

        private float m_FadeIn;
        private float m_FadeOut;
        private float m_Fade;
        private bool m_Sustain;
        private float m_Tick = UnityEngine.Random.Range(-100f, 100f);

        // With a fade-in it builds up first; it lets go once faded in when a fade-out is given.
        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            m_Magnitude = magnitude;
            m_Roughness = roughness;
            m_FadeIn = fadeInTime;
            m_FadeOut = fadeOutTime;
            m_Sustain = fadeInTime > 0;
            m_Fade = fadeInTime > 0 ? 0 : 1;
        }

        public float ScaleMagnitude { get; set; } = 1;
        public float ScaleRoughness { get; set; } = 1;
        internal bool IsActive => m_Sustain || m_Fade > 0;

        public void StartFadeIn(float fadeInTime)
        {
            m_Fade = fadeInTime > 0 ? m_Fade : 1;
            m_FadeIn = fadeInTime;
            m_FadeOut = 0;
            m_Sustain = true;
        }

        public void StartFadeOut(float fadeOutTime)
        {
            m_Fade = fadeOutTime > 0 ? m_Fade : 0;
            m_FadeOut = fadeOutTime;
            m_FadeIn = 0;
            m_Sustain = false;
        }

        /// <summary>
        /// Unlike EZ Camera Shake, whose UpdateShake takes no argument and reads Time.deltaTime
        /// itself, this one is handed the frame time by CameraShaker.Update.
        /// </summary>
        internal Vector3 UpdateShake(float deltaTime)
        {
            if (m_Sustain && m_FadeIn > 0)
            {
                m_Fade = Mathf.Min(1, m_Fade + deltaTime / m_FadeIn);
                m_Sustain = m_Fade < 1 || m_FadeOut <= 0;
            }
            else if (!m_Sustain)
            {
                m_Fade = m_FadeOut > 0 ? Mathf.Max(0, m_Fade - deltaTime / m_FadeOut) : 0;
            }
            m_Tick += deltaTime * m_Roughness * ScaleRoughness * (m_Sustain ? 1 : m_Fade);
            var noise = new Vector3(Noise(m_Tick, 0), Noise(m_Tick, 1.7f), Noise(m_Tick, 3.1f));
            return noise * m_Magnitude * ScaleMagnitude * m_Fade;
        }

        // Smooth noise in [-0.5, 0.5], standing in for Perlin noise.
        private static float Noise(float t, float seed)
        {
            return 0.25f * (MathF.Sin(t * 1.3f + seed * 7) + MathF.Sin(t * 2.9f + seed * 13));
        }
    }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);

        private List<CameraShakeInstance> m_Shakes = new List<CameraShakeInstance>();
        private Vector3 m_PosOffset;
        private Vector3 m_RotOffset;

        private void Awake()
        {
            Instance = this;
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            return Add(new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime));
        }

        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
        {
            var shake = new CameraShakeInstance(magnitude, roughness, 0, 0);
            shake.StartFadeIn(fadeInTime);
            return Add(shake);
        }

        private CameraShakeInstance Add(CameraShakeInstance shake)
        {
            shake.PositionInfluence = DefaultPosInfluence;
            shake.RotationInfluence = DefaultRotInfluence;
            m_Shakes.Add(shake);
            return shake;
        }

        // Only the shake's own offset is added and taken back, so other moves of the object stay.
        private void Update()
        {
            var pos = Vector3.zero;
            var rot = Vector3.zero;
            foreach (var shake in m_Shakes)
            {
                if (shake.IsActive)
                {
                    var amount = shake.UpdateShake(Time.deltaTime);
                    pos += Vector3.Scale(amount, shake.PositionInfluence);
                    rot += Vector3.Scale(amount, shake.RotationInfluence);
                }
            }
            m_Shakes.RemoveAll(s => !s.IsActive && s.DeleteOnInactive);
            if (pos != m_PosOffset || rot != m_RotOffset)
            {
                transform.localPosition += pos - m_PosOffset;
                transform.localEulerAngles += rot - m_RotOffset;
                m_PosOffset = pos;
                m_RotOffset = rot;
            }
        }
    }
}
