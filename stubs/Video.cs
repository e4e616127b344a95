// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip). No picture or sound: a playing clip's time
// advances each frame; at the clip's length loopPointReached is raised, then a looping player
// starts over with the clip it has then.
using System.Collections.Generic;

namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		internal VideoClip() { }

		public double length { get; internal set; }
	}

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		readonly Dictionary<ushort, float> m_Volumes = new Dictionary<ushort, float>();

		public event EventHandler loopPointReached;

		public VideoClip clip { get; set; }

		public double time { get; set; }

		public bool isLooping { get; set; }

		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = clip != null;

		public void SetDirectAudioVolume(ushort trackIndex, float volume) => m_Volumes[trackIndex] = volume;

		public float GetDirectAudioVolume(ushort trackIndex) => m_Volumes.TryGetValue(trackIndex, out var volume) ? volume : 1;

		internal override void Tick(float deltaTime)
		{
			if (!isPlaying || clip == null) return;
			time += deltaTime;
			if (time < clip.length) return;
			loopPointReached?.Invoke(this);
			if (isLooping) time = 0;
			else isPlaying = false;
		}
	}
}
