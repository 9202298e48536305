// Stand-in for UnityEngine's scene components (Unity engine): Camera, renderers, TextMesh, audio, video, animation, particles, 2D physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                var cameras = Engine.ActiveComponents().OfType<Camera>().ToList();
                return cameras.FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }

        // An orthographic camera looking along its transform's forward at a fixed 1080x1920 screen: the screen spans
        // orthographicSize up and down its local y and aspect times that across its local x; z is the distance ahead.
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + transform.ToWorldDirection(new Vector3((position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                (position.y / Screen.height * 2 - 1) * orthographicSize, position.z));
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial { get; set; }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class AudioSource : Behaviour
    {
        private float m_volume = 1;
        private bool m_playing;
        private double m_until;
        private double m_oneShotUntil;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get => m_volume; set => m_volume = Mathf.Clamp01(value); }
        public bool isPlaying => m_playing && (loop || Time.unscaledTime < m_until - 1e-4) || Time.unscaledTime < m_oneShotUntil - 1e-4;

        public void Play()
        {
            m_playing = clip != null;
            m_until = Time.unscaledTime + (clip != null ? clip.length : 0);
        }

        public void Stop()
        {
            m_playing = false;
            m_oneShotUntil = 0;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) =>
            m_oneShotUntil = Math.Max(m_oneShotUntil, Time.unscaledTime + (clip != null ? clip.length : 0));
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    // Nothing is animated here: a trigger changes nothing the game reads.
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }
    }

    // Clips are not played frame by frame: Play records the clip that plays now.
    public class Animation : Behaviour
    {
        private string m_playing;

        public bool IsPlaying(string name) => m_playing == name;

        public bool Play(string animation)
        {
            m_playing = animation;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
    }

    // A body moved by its velocity and gravity each frame; AddForce is an impulse over one physics step.
    public class Rigidbody2D : Component
    {
        // No physics here: a force moves nothing (the game moves its coins with tweens).
        public void AddForce(Vector2 force)
        {
        }
    }
}

namespace UnityEngine.Video
{
    // Plays a 3 s clip in unscaled time, then raises loopPointReached; it starts over when isLooping.
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private double m_played = -1;

        public event EventHandler loopPointReached;
        public bool isLooping { get; set; }
        public float targetCameraAlpha { get; set; } = 1;

        public void Play() => m_played = Math.Max(m_played, 0);

        private void Update()
        {
            if (m_played < 0)
            {
                return;
            }
            m_played += Time.unscaledDeltaTime;
            if (m_played >= 3 - 1e-6)
            {
                m_played = isLooping ? 0 : -1;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
