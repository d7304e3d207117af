// Stand-in of the Unity engine (not Unity): what is seen and heard, as plain state the host can read —
// Animation/AnimationState (clips by name with host-given lengths), Renderer/Material (colours and textures by
// property), Texture/Texture2D (LoadImage reads PNG/JPEG widths), AudioClip/AudioSource (PlayedClips), ParticleEmitter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		internal readonly string clipName;
		internal float length;
		internal bool playing;
		internal double position;
		internal double lastTime;
		float clipSpeed = 1f;

		internal AnimationState(string name, float length)
		{
			clipName = name;
			this.length = length;
		}

		public string name { get { return clipName; } }

		public float speed
		{
			get { return clipSpeed; }
			set
			{
				Advance();
				clipSpeed = value;
			}
		}

		internal void Advance()
		{
			position += (Time.timeD - lastTime) * clipSpeed;
			lastTime = Time.timeD;
		}

		// Playing until length / speed of scaled time has passed.
		internal bool IsPlaying()
		{
			if (!playing)
				return false;
			Advance();
			if (clipSpeed >= 0f ? position < length - 1e-6 : position > 1e-6)
				return true;
			playing = false;
			return false;
		}
	}

	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		// Host side: defines a clip and its length in seconds.
		public void AddClip(string name, float length)
		{
			State(name).length = length;
		}

		AnimationState State(string name)
		{
			AnimationState s;
			if (!states.TryGetValue(name, out s))
			{
				s = new AnimationState(name, 0f);
				states[name] = s;
			}
			return s;
		}

		// Stops the other clips; a clip never added has length 0.
		public bool Play(string animation)
		{
			foreach (AnimationState other in states.Values)
				other.playing = false;
			AnimationState s = State(animation);
			s.playing = true;
			s.lastTime = Time.timeD;
			s.position = s.speed >= 0f ? 0 : s.length;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
				s.playing = false;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.IsPlaying();
		}

		public AnimationState this[string name] { get { return State(name); } }

		internal override void CopyFrom(Object source)
		{
			foreach (AnimationState s in ((Animation)source).states.Values)
				State(s.name).length = s.length;
		}
	}

	public class Material : Object
	{
		[NonSerialized] Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Texture texture;

		public Material()
		{
		}

		public Material(Material source)
		{
			if (source != null)
			{
				CopyFrom(source);
				texture = source.texture;
				name = source.name;
			}
		}

		// "_Color" is white until set; other unset colours are (0, 0, 0, 0).
		public Color GetColor(string propertyName)
		{
			Color c;
			if (colors.TryGetValue(propertyName, out c))
				return c;
			return propertyName == "_Color" ? Color.white : Color.clear;
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Texture mainTexture { get { return texture; } set { texture = value; } }

		internal override void CopyFrom(Object source)
		{
			foreach (var pair in ((Material)source).colors)
				colors[pair.Key] = pair.Value;
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool rendererEnabled = true;
		[SerializeField] Material shared;
		[NonSerialized] bool ownsMaterial;

		public bool enabled { get { return rendererEnabled; } set { rendererEnabled = value; } }

		// The renderer's own copy of its material, made on first use.
		public Material material
		{
			get
			{
				if (!ownsMaterial || shared == null)
				{
					Material m = shared != null ? new Material(shared) : new Material();
					m.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
					shared = m;
					ownsMaterial = true;
				}
				return shared;
			}
		}
	}

	public class Texture : Object
	{
		internal int w;

		public Texture()
		{
		}

		public int width { get { return w; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			w = width;
		}

		// PNG (width from the IHDR chunk) or JPEG (width from the SOF marker): true; anything else: false.
		public bool LoadImage(byte[] data)
		{
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47 && data[12] == 'I' && data[13] == 'H' && data[14] == 'D' && data[15] == 'R')
			{
				w = BigEndian(data, 16, 4);
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte marker = data[i + 1];
					int length = BigEndian(data, i + 2, 2);
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						w = BigEndian(data, i + 7, 2);
						break;
					}
					i += 2 + length;
				}
				return true;
			}
			return false;
		}

		static int BigEndian(byte[] data, int offset, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++)
				v = (v << 8) | data[offset + i];
			return v;
		}
	}

	public class AudioClip : Object
	{
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;

		// Host side: every clip given to Play and PlayOneShot, in order.
		[NonSerialized] public List<AudioClip> PlayedClips = new List<AudioClip>();

		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioRolloffMode rolloffMode { get; set; }

		// True from Play until Stop.
		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			PlayedClips.Add(clip);
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			PlayedClips.Add(clip);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}
}
