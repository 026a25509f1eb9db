using DalteLix.Anify;
using UnityEngine;
using UnityEngine.UI;
using Ctrl = UnityEngine.RuntimeAnimatorController;

namespace Example
{
	/// <summary>
	/// Objects as a scene or a prefab holds them, with their serialized fields set by name. The
	/// animator controllers and clips are the assets the scene would reference.
	/// </summary>
	public static class Rigs
	{
		/// <summary>
		/// The screen fader: a canvas that animates, by its bool "visible", the alpha of the image
		/// of its child "Fader" between "hidden" and "shown" (fadeSeconds each way).
		/// </summary>
		public static DalteLix.Fader.Fader Fader(float fadeSeconds = 0.5f)
		{
			var canvas = new GameObject("FaderCanvas", typeof(RectTransform), typeof(Canvas));
			var animator = canvas.AddComponent<Animator>();
			animator.runtimeAnimatorController = Toggle("visible", "hidden", "shown", AlphaClip("Fader", 0f), AlphaClip("Fader", 1f), fadeSeconds);
			var go = new GameObject("Fader", typeof(RectTransform), typeof(Image));
			go.transform.SetParent(canvas.transform, false);
			var fader = go.AddComponent<DalteLix.Fader.Fader>();
			EngineLoop.Set(fader, "animation", AnimatorAdapter(animator, "visible", "hidden", "shown"));
			return fader;
		}

		public static AnimatorAdapter AnimatorAdapter(Animator animator, string boolParameter, string origin, string final)
		{
			var adapter = new AnimatorAdapter();
			EngineLoop.Set(adapter, "animator", animator);
			EngineLoop.Set(adapter, "boolParameter", boolParameter);
			EngineLoop.Set(adapter, "boolParameterHash", Animator.StringToHash(boolParameter));
			EngineLoop.Set(adapter, "layer", 0);
			EngineLoop.Set(adapter, "originStateName", origin);
			EngineLoop.Set(adapter, "finalStateName", final);
			return adapter;
		}

		/// <summary>A clip holding the image alpha of the object at path at a constant value.</summary>
		public static AnimationClip AlphaClip(string path, float alpha)
		{
			var clip = new AnimationClip { name = "alpha" + alpha };
			clip.SetCurve(path, typeof(Image), "color.a", AnimationCurve.Constant(0f, 0f, alpha));
			return clip;
		}

		/// <summary>
		/// One layer of states in order, each lasting its seconds (the first is the default): the
		/// first of the parameters (all of one type) leads from the first state to the second, and
		/// each later state follows the one before at its end.
		/// </summary>
		public static Ctrl Chain(AnimatorControllerParameterType type, string[] parameters, params (string name, float seconds)[] states)
		{
			var c = new Ctrl();
			foreach (var p in parameters) c.parameterList.Add(new AnimatorControllerParameter { name = p, type = type });
			var layer = new Ctrl.Layer { defaultState = states[0].name };
			foreach (var (name, seconds) in states) layer.states.Add(new Ctrl.State { name = name, motion = new AnimationClip { name = name, length = seconds } });
			for (int i = 1; i < states.Length; i++) {
				var t = new Ctrl.Transition { from = states[i - 1].name, to = states[i].name, hasExitTime = i > 1 };
				if (i == 1) t.conditions.Add(new Ctrl.Condition { parameter = parameters[0], mode = Ctrl.ConditionMode.If });
				layer.transitions.Add(t);
			}
			c.layers.Add(layer);
			return c;
		}

		/// <summary>Two states and a bool: off → on while the bool is set, back when cleared.</summary>
		public static Ctrl Toggle(string boolName, string off, string on, AnimationClip offClip, AnimationClip onClip, float seconds)
		{
			var c = new Ctrl();
			c.parameterList.Add(new AnimatorControllerParameter { name = boolName, type = AnimatorControllerParameterType.Bool });
			var layer = new Ctrl.Layer { defaultState = off };
			layer.states.Add(new Ctrl.State { name = off, motion = offClip });
			layer.states.Add(new Ctrl.State { name = on, motion = onClip });
			layer.transitions.Add(new Ctrl.Transition { from = off, to = on, duration = seconds, conditions = { new Ctrl.Condition { parameter = boolName, mode = Ctrl.ConditionMode.If } } });
			layer.transitions.Add(new Ctrl.Transition { from = on, to = off, duration = seconds, conditions = { new Ctrl.Condition { parameter = boolName, mode = Ctrl.ConditionMode.IfNot } } });
			c.layers.Add(layer);
			return c;
		}
	}
}
