// Stand-in for the Spine runtime (namespace Spine). It is not Spine: skeleton data is placeholder
// art that holds each animation's duration and its keyed events; the animation state advances time,
// queues entries and raises the keyed events. No bones are posed and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class EventData
    {
        public EventData(string p_name)
        {
            Name = p_name;
        }

        public string Name { get; }
    }

    public class Event
    {
        public Event(float p_time, EventData p_data)
        {
            Time = p_time;
            Data = p_data;
        }

        internal float Time { get; }

        public EventData Data { get; }
    }

    public class Animation
    {
        public Animation(string p_name, float p_duration, params Event[] p_events)
        {
            Name = p_name;
            Duration = p_duration;
            Events = p_events;
        }

        public string Name { get; }

        internal float Duration { get; }

        internal Event[] Events { get; }
    }

    public class Skin
    {
        public Skin(string p_name)
        {
            Name = p_name;
        }

        public string Name { get; }
    }

    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();

        public List<Skin> Skins { get; } = new List<Skin>();

        internal Animation FindAnimation(string p_name)
        {
            return Animations.FirstOrDefault(p_animation => p_animation.Name == p_name)
                   ?? throw new ArgumentException($"Animation not found: {p_name}");
        }
    }

    public class Skeleton
    {
        private readonly SkeletonData m_data;

        public Skeleton(SkeletonData p_data)
        {
            m_data = p_data;
        }

        public float ScaleX { get; set; } = 1;

        public Skin Skin { get; private set; }

        public void SetSkin(string p_skinName)
        {
            Skin = m_data.Skins.FirstOrDefault(p_skin => p_skin.Name == p_skinName)
                   ?? throw new ArgumentException($"Skin not found: {p_skinName}");
        }
    }

    public class TrackEntry
    {
        internal TrackEntry(Animation p_animation)
        {
            Animation = p_animation;
        }

        public Animation Animation { get; }

        internal float TrackTime { get; set; }
    }

    public delegate void TrackEntryEventDelegate(TrackEntry p_trackEntry, Event p_event);

    /// <summary>
    /// One track is enough for src/: a current entry and the entries queued after it.
    /// </summary>
    public class AnimationState
    {
        private readonly SkeletonData m_data;
        private readonly Queue<TrackEntry> m_queue = new Queue<TrackEntry>();
        private TrackEntry m_current;

        public AnimationState(SkeletonData p_data)
        {
            m_data = p_data;
        }

        public event TrackEntryEventDelegate Event;

        public TrackEntry GetCurrent(int p_trackIndex)
        {
            return m_current;
        }

        public void SetAnimation(int p_trackIndex, string p_animationName, bool p_loop)
        {
            m_queue.Clear();
            m_current = new TrackEntry(m_data.FindAnimation(p_animationName));
        }

        /// <summary>
        /// The entry starts when the current one reaches its end.
        /// </summary>
        public void AddAnimation(int p_trackIndex, string p_animationName, bool p_loop, float p_delay)
        {
            var entry = new TrackEntry(m_data.FindAnimation(p_animationName));
            if (m_current == null)
                m_current = entry;
            else
                m_queue.Enqueue(entry);
        }

        /// <summary>
        /// Advances the current entry and raises the events keyed in the time it passed. The level
        /// keys events on one-shot animations only, so a loop's events are not repeated.
        /// </summary>
        public void Update(float p_delta)
        {
            var entry = m_current;
            if (entry == null) return;
            float from = entry.TrackTime, to = from + p_delta;
            entry.TrackTime = to;
            var passed = entry.Animation.Events.Where(p_event => p_event.Time > from && p_event.Time <= to).ToList();
            if (to >= entry.Animation.Duration && m_queue.Count > 0) m_current = m_queue.Dequeue();
            foreach (var keyed in passed)
            {
                Event?.Invoke(entry, keyed);
            }
        }
    }
}
