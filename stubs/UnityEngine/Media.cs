// Stand-in for what Unity shows and plays (AudioClip, AudioSource, Animator, Renderer, Material,
// Sprite, and UnityEngine.UI's Text, Image, Toggle): nothing is drawn or heard; an AudioSource
// keeps time and prints "♪ <clip name>" when it plays. Not Unity.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	// A blank placeholder with a name and a length in seconds.
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			time = 0f;
			isPlaying = true;
			Console.WriteLine("♪ " + (clip == null ? "(no clip)" : clip.name));
		}

		public void Stop() { isPlaying = false; }

		internal void Advance(float delta)
		{
			if (!isPlaying || clip == null) return;
			time += delta;
			if (time < clip.length) return;
			if (loop) time -= clip.length;
			else isPlaying = false;
		}
	}

	public class Animator : Behaviour
	{
		string state;
		public void SetTrigger(string name) { }
		public void SetBool(string name, bool value) { }
		public void Play(string stateName) { state = stateName; }
	}

	public class Material : Object
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Renderer : Component
	{
		Material own;
		public Material material { get { return own ?? (own = new Material()); } }

		// Each renderer gets a material of its own, as Unity's .material does.
		internal override Component CloneFor()
		{
			Renderer r = (Renderer)base.CloneFor();
			r.own = own == null ? null : new Material { color = own.color };
			return r;
		}
	}

	public class Sprite : Object
	{
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public Sprite sprite;
	}

	public class Toggle : Behaviour
	{
	}
}
