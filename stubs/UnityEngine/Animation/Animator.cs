// Stands in for Unity's Animator: parameters, the current state's name, and animation events attached by the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, UnscaledTime }

	public partial struct AnimatorStateInfo
	{
		internal string stateName;
		public bool IsName(string name) { return stateName == name; }
		public int shortNameHash { get { return Animator.StringToHash(stateName ?? ""); } }
	}

	public partial class Animator : Behaviour
	{
		// What the scene attaches: a method sent after `delay` when a bool parameter takes `value` or a trigger is set.
		[Serializable]
		public class AnimatorEvent
		{
			public string parameter, method;
			public bool isTrigger, value, repeat;
			public float delay;
		}

		public AnimatorUpdateMode updateMode;
		[SerializeField] List<AnimatorEvent> events = new List<AnimatorEvent>();

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly List<KeyValuePair<AnimatorEvent, float>> pending = new List<KeyValuePair<AnimatorEvent, float>>();
		string currentState = "";

		static readonly List<Animator> ticking = new List<Animator>();
		static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

		static Animator()
		{
			Engine.BeforeUpdate += Tick;
			Engine.Resetting += () => ticking.Clear();
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				hashNames[h] = name;
				return h;
			}
		}

		// Scene API: e.g. animator.AddEvent("Visible", false, "AnimationDeactivated", 0.25f); repeat for a looping clip.
		public void AddEvent(string parameter, bool value, string method, float delay, bool repeat = false)
		{
			events.Add(new AnimatorEvent { parameter = parameter, value = value, method = method, delay = delay, repeat = repeat });
		}

		public void AddEvent(string trigger, string method, float delay)
		{
			events.Add(new AnimatorEvent { parameter = trigger, isTrigger = true, method = method, delay = delay });
		}

		public void SetBool(string name, bool value)
		{
			bool old;
			bools.TryGetValue(name, out old);
			bools[name] = value;
			if (old == value) return;
			pending.RemoveAll(p => !p.Key.isTrigger && p.Key.parameter == name);
			foreach (var e in events)
				if (!e.isTrigger && e.parameter == name && e.value == value) Schedule(e);
		}

		public void SetInteger(string name, int value) { ints[name] = value; }

		public void SetTrigger(string name)
		{
			foreach (var e in events)
				if (e.isTrigger && e.parameter == name) Schedule(e);
		}

		/// <summary>
		/// The layer index is ignored here, and every layer reports the single state that Play set,
		/// while Unity keeps a current state for each layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = currentState }; }

		// No transitions are modelled: the next state is always empty.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = "" }; }

		/// <summary>
		/// The layer and normalizedTime are ignored here, and only the state name is kept. A hash
		/// that StringToHash did not produce here leaves the name empty, while Unity plays the
		/// state from the given time.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			string name;
			currentState = hashNames.TryGetValue(stateNameHash, out name) ? name : "";
		}

		void Schedule(AnimatorEvent e)
		{
			pending.Add(new KeyValuePair<AnimatorEvent, float>(e, e.delay));
			if (!ticking.Contains(this)) ticking.Add(this);
		}

		static void Tick()
		{
			foreach (var a in ticking.ToArray())
			{
				if (a == null) { ticking.Remove(a); continue; }
				if (!a.isActiveAndEnabled) continue;
				float dt = a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
				foreach (var p in a.pending.ToArray())
				{
					if (!a.pending.Remove(p)) continue;
					float left = p.Value - dt;
					if (left > 0f) { a.pending.Add(new KeyValuePair<AnimatorEvent, float>(p.Key, left)); continue; }
					if (p.Key.repeat && p.Key.delay > 0f) a.pending.Add(new KeyValuePair<AnimatorEvent, float>(p.Key, left + p.Key.delay));
					Messages.Send(a.gameObject, p.Key.method, null);
					if (a == null) break;
				}
				if (a != null && a.pending.Count == 0) ticking.Remove(a);
			}
		}
	}
}
