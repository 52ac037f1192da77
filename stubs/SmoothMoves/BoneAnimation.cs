// Stand-in for SmoothMoves' BoneAnimation: plays named clips, each for a set time, with nothing drawn.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	/// <summary>
	/// A clip plays for clipLength seconds (or its entry in clipLengths) and then stops, unless its
	/// name is in loopingClips. Whoever builds the character sets these.
	/// </summary>
	public class BoneAnimation : MonoBehaviour
	{
		public float clipLength = 1.0f;
		public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
		public List<string> loopingClips = new List<string>();

		string playingClip;
		float playedTime;

		public bool isPlaying
		{
			get { return playingClip != null; }
		}

		public void Play(string animationName)
		{
			playingClip = animationName;
			playedTime = 0.0f;
		}

		/// <summary>
		/// No blending is drawn, so a cross fade starts the clip like Play.
		/// </summary>
		public void CrossFade(string animationName)
		{
			Play(animationName);
		}

		public void Stop()
		{
			playingClip = null;
			playedTime = 0.0f;
		}

		public bool IsPlaying(string animationName)
		{
			return playingClip != null && playingClip == animationName;
		}

		public float GetClipLength(string animationName)
		{
			float length;
			if (clipLengths.TryGetValue(animationName, out length))
			{
				return length;
			}
			return clipLength;
		}

		void Update()
		{
			if (playingClip == null)
			{
				return;
			}
			playedTime += Time.deltaTime;
			float length = GetClipLength(playingClip);
			if (playedTime < length)
			{
				return;
			}
			if (loopingClips.Contains(playingClip))
			{
				playedTime = length > 0.0f ? playedTime % length : 0.0f;
			}
			else
			{
				playingClip = null;
			}
		}
	}
}
