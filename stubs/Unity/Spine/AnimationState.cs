// Stand-in for the Spine runtime's animation state (Esoteric Software): tracks of timed animations advanced by the frame loop; no drawing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }

        public string name => Name;

        public float Duration { get; }
    }

    public class TrackEntry
    {
        internal TrackEntry m_next;
        float m_last;

        public Animation Animation { get; internal set; }

        public bool Loop { get; set; }

        public float Delay { get; set; }

        public float TrackTime { get; set; }

        public float TimeScale { get; set; } = 1f;

        public event AnimationState.TrackEntryDelegate Complete;

        // Advances by the step and raises Complete at the end of the animation (of each loop when looping).
        internal void Advance(float step)
        {
            m_last = Math.Min(m_last, TrackTime);
            TrackTime += step * TimeScale;
            float d = Animation.Duration;
            bool complete = Loop
                ? d <= 0f ? TrackTime > m_last : Math.Floor(TrackTime / d) > Math.Floor(m_last / d)
                : (m_last < d || m_last == 0f) && TrackTime >= d;
            m_last = TrackTime;
            if (complete)
            {
                Complete?.Invoke(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        static readonly List<(Behaviour owner, AnimationState state)> s_live = new List<(Behaviour, AnimationState)>();
        readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        static AnimationState()
        {
            Engine.LateFrame += Frame;
            Engine.Resetting += s_live.Clear;
        }

        // A new state for a component; it advances while the component is active and enabled.
        internal static AnimationState Create(Behaviour owner, string animation, bool loop)
        {
            AnimationState state = new AnimationState();
            s_live.RemoveAll(x => x.owner == owner);
            s_live.Add((owner, state));
            if (!string.IsNullOrEmpty(animation))
            {
                state.SetAnimation(0, animation, loop);
            }
            return state;
        }

        static void Frame()
        {
            s_live.RemoveAll(x => !x.owner);
            foreach ((Behaviour owner, AnimationState state) in s_live.ToArray())
            {
                if (owner.isActiveAndEnabled)
                {
                    state.Update(Time.deltaTime);
                }
            }
        }

        void Update(float delta)
        {
            for (int i = 0; i < m_tracks.Count; i++)
            {
                TrackEntry entry = m_tracks[i];
                if (entry == null)
                {
                    continue;
                }
                if (entry.Delay > 0f)
                {
                    entry.Delay -= delta;
                    if (entry.Delay > 0f)
                    {
                        continue;
                    }
                    entry.TrackTime = -entry.Delay * entry.TimeScale;
                    entry.Delay = 0f;
                }
                entry.Advance(delta);
                TrackEntry next = entry.m_next;
                if (next != null && m_tracks[i] == entry && entry.TrackTime >= next.Delay)
                {
                    next.TrackTime = entry.TrackTime - next.Delay;
                    next.Delay = 0f;
                    m_tracks[i] = next;
                }
            }
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_tracks.Count <= trackIndex)
            {
                m_tracks.Add(null);
            }
            // Replaces the track's entry at once, with no mixing, and gives the animation a
            // one-second duration whatever its name; the Spine runtime takes durations from the
            // skeleton data and throws for an unknown name.
            return m_tracks[trackIndex] = new TrackEntry { Animation = new Animation(animationName, 1f), Loop = loop };
        }

        // A queued entry with delay <= 0 starts when the one before it completes (its current loop when looping).
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = delay;
                return first;
            }
            while (last.m_next != null)
            {
                last = last.m_next;
            }
            if (delay <= 0f)
            {
                float d = last.Animation.Duration;
                delay += d <= 0f ? last.TrackTime : last.Loop ? d * (1 + (int)(last.TrackTime / d)) : Math.Max(d, last.TrackTime);
            }
            return last.m_next = new TrackEntry { Animation = new Animation(animationName, 1f), Loop = loop, Delay = delay };
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            m_tracks.Clear();
        }
    }

    public class Skeleton
    {
        public string Skin { get; private set; }

        /// <summary>
        /// Any name is accepted and kept as text; the Spine runtime looks the name up in the
        /// skeleton data, throws for an unknown skin and holds a Skin object.
        /// </summary>
        public void SetSkin(string skinName)
        {
            Skin = skinName;
        }
    }

    public class AtlasPage
    {
    }
}
