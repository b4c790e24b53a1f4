// Stands in for the Spine runtime's animation state (spine-csharp): tracks of animations that advance
// by the time given, firing each animation event as its time is passed and completion at each end.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Spine
{
	/// <summary>An animation of the placeholder data: a duration and events at given times.</summary>
	public class Animation
	{
		internal readonly float duration;
		internal readonly List<Event> events = new List<Event>();

		internal Animation(JsonElement json)
		{
			duration = json.GetProperty("duration").GetSingle();
			JsonElement list;
			if (json.TryGetProperty("events", out list))
				foreach (JsonElement e in list.EnumerateArray())
					events.Add(new Event(new EventData(e[0].GetString()), e[1].GetSingle(), e[2].GetInt32()));
		}
	}

	public class EventData
	{
		public string Name { get; private set; }
		internal EventData(string name) { Name = name; }
	}

	public class Event
	{
		internal readonly float time;
		public EventData Data { get; private set; }
		public int Int { get; private set; }
		internal Event(EventData data, float time, int intValue) { Data = data; this.time = time; Int = intValue; }
	}

	public class AnimationState
	{
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		readonly SkeletonData m_data;
		readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

		internal AnimationState(SkeletonData data) { m_data = data; }

		/// <summary>Replaces what the track plays; throws when the data has no such animation.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = m_data.FindAnimation(animationName);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName, "animationName");
			while (m_tracks.Count <= trackIndex)
				m_tracks.Add(null);
			return m_tracks[trackIndex] = new TrackEntry(animation, loop);
		}

		public void ClearTracks() { m_tracks.Clear(); }

		internal bool IsCurrent(int trackIndex, TrackEntry entry) { return trackIndex < m_tracks.Count && m_tracks[trackIndex] == entry; }

		internal void Update(float delta)
		{
			TrackEntry[] tracks = m_tracks.ToArray();
			for (int i = 0; i < tracks.Length; i++)
				if (tracks[i] != null && IsCurrent(i, tracks[i]))
					tracks[i].Advance(this, i, delta);
		}
	}

	public class TrackEntry
	{
		internal readonly Animation animation;
		internal readonly bool loop;
		public float time, endTime, timeScale = 1f;
		public event AnimationState.EventDelegate Event;
		public event AnimationState.CompleteDelegate Complete;

		internal TrackEntry(Animation animation, bool loop) { this.animation = animation; this.loop = loop; endTime = animation.duration; }

		/// <summary>Fires the events in [last time, new time), cycle by cycle when looping, and completion at each cycle's end; stops once a handler replaces this entry.</summary>
		internal void Advance(AnimationState state, int trackIndex, float delta)
		{
			float last = time;
			time += delta * timeScale;
			bool cycles = loop && endTime > 0f;
			for (int cycle = cycles ? (int)(last / endTime) : 0; ; cycle++)
			{
				float start = cycle * endTime, end = start + endTime;
				foreach (Spine.Event e in animation.events.Where(ev => start + ev.time >= last && start + ev.time < time).ToList())
				{
					Event?.Invoke(state, trackIndex, e);
					if (!state.IsCurrent(trackIndex, this))
						return;
				}
				if (last < end && end <= time)
				{
					Complete?.Invoke(state, trackIndex, cycle + 1);
					if (!state.IsCurrent(trackIndex, this))
						return;
				}
				if (!cycles || end >= time)
					return;
			}
		}
	}
}
