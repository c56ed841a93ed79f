// Stand-in for the Unity engine (not the real engine): assets, Animator, AudioSource, Camera, Canvas and attributes. Nothing renders or plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
		public float length => 0f;
	}

	public class Font : Object
	{
	}

	public class Material : Object
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text = "")
		{
			this.text = text;
			bytes = System.Text.Encoding.UTF8.GetBytes(text);
		}

		public string text { get; }
		public byte[] bytes { get; internal set; }
	}

	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	/// <summary>Records its parameters (readable by tests); every asked state counts as the current one, unless the
	/// host gives the controller's rule for which states are current (States).</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] List<string> triggers = new List<string>();

		public float speed { get; set; } = 1f;
		/// <summary>Every trigger set, in order.</summary>
		public IList<string> TriggersSet => triggers;
		/// <summary>The last state passed to Play.</summary>
		public string PlayedState { get; private set; }
		/// <summary>Set by the host: whether the named state is the current one (null: every state is).</summary>
		[NonSerialized] public Func<string, bool> States;

		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => Get(name, false);
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => Get(name, 0);
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => Get(name, 0f);
		public void ResetTrigger(string name) => parameters[name] = false;
		public void Play(string stateName) => PlayedState = stateName;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { states = States };

		public void SetTrigger(string name)
		{
			parameters[name] = true;
			triggers.Add(name);
		}

		T Get<T>(string name, T fallback) => parameters.TryGetValue(name, out var v) && v is T t ? t : fallback;

		internal override void OnCloned()
		{
			parameters = new Dictionary<string, object>(parameters);
			triggers = new List<string>(triggers);
		}
	}

	public struct AnimatorStateInfo
	{
		internal Func<string, bool> states;

		/// <summary>Any state counts as the current one, so waits on animation states end, unless the host gave a rule.</summary>
		public bool IsName(string name) => states == null || states(name);
		public float normalizedTime => 1f;
		public float length => 0f;
	}

	public class AudioSource : Behaviour
	{
		double playedAt = double.NaN;

		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		/// <summary>From Play until the clip's length has passed (until Stop when looping).</summary>
		public bool isPlaying => clip != null && (loop ? !double.IsNaN(playedAt) : Engine.time < playedAt + clip.length);

		public void Play() => playedAt = Engine.time;
		public void Stop() => playedAt = double.NaN;

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera on an active object.</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

		/// <summary>Screen and world coordinates are the same in the stand-in.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
	}

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	/// <summary>No downloads in the stand-in: every request ends at once with an error.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url)
		{
			this.url = url;
		}

		public string url { get; }
		public string error => "WWW is not available in the stand-in engine";
		public Texture2D texture => null;
		public override bool keepWaiting => false;
		public void Dispose() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute(int minLines, int maxLines)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
