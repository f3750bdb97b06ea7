// Stand-in for the Unity engine: text, materials, sound, particles, animations and gizmos. Nothing
// is drawn or played: each thing a player would see or hear is written as a line by Engine.Show.
// Written from what the game's scripts and the example host call; it is not the engine itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class TextMesh : Component
	{
		string shown = "";

		public string text
		{
			get => shown;
			set
			{
				if(value != shown)
					Engine.Show($"text {name}: {value}");
				shown = value;
			}
		}
	}

	public class Material
	{
		internal string owner;
		Color shade;

		public Color color
		{
			get => shade;
			set
			{
				shade = value;
				Engine.Show($"colour {owner}: {value}");
			}
		}

		public void SetTexture(string name, Texture2D value) => Engine.Show($"texture {owner} {name}: {value.name}");
	}

	public class MeshRenderer : Component
	{
		Material own;
		public Material material => own ??= new Material { owner = name };
	}

	/// <summary>A blank placeholder: nothing is drawn, so a texture is only its name.</summary>
	public class Texture2D
	{
		public string name;
	}

	public class AudioSource : Component
	{
		public void Play() => Engine.Show($"sound {name}");
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public void Play() => Engine.Show($"particles {name}: {startColor}");
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip
	{
		public string name;
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent animationEvent) => events.Add(animationEvent);
	}

	public class AnimationState
	{
		public float speed = 1f;
		internal AnimationClip clip;
		internal float time;
		internal bool playing;
	}

	/// <summary>
	/// Plays clips by name; speed scales a clip's time, and each event calls its method on the
	/// behaviours of this object.
	/// </summary>
	public class Animation : Component
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] => states[name];
		public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { clip = clip };
		public bool IsPlaying(string name) => states[name].playing;

		public void Play(string animation)
		{
			states[animation].time = 0f;
			states[animation].playing = true;
		}

		internal void Step(float deltaTime)
		{
			foreach(AnimationState state in states.Values.Where(s => s.playing))
			{
				float from = state.time;
				state.time += deltaTime * state.speed;
				foreach(AnimationEvent e in state.clip.events.Where(e => e.time >= from && e.time < state.time))
					foreach(MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>())
						behaviour.Call(e.functionName);
				state.playing = state.time < state.clip.length;
			}
		}
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	/// <summary>Straight lines between its keys, level before the first and after the last.</summary>
	public class AnimationCurve
	{
		Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

		public float Evaluate(float time)
		{
			for(int i = 0; i < keys.Length; i++)
				if(time <= keys[i].time)
					return i == 0 ? keys[0].value : keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
			return keys[keys.Length - 1].value;
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) => Engine.Show($"gizmo {color}: {from} {to}");
	}
}
