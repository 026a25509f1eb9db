// Stand-in of the Unity engine (ParticleSystem, ParticleSystemRenderer), written for this project:
// no particle is simulated; a system keeps whether it plays and the module settings the game
// writes. Modules are handles, as in Unity: setting a property on a copy sets the system's.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constantMin, constantMax;
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct Burst
		{
			public float time;
			public MinMaxCurve count;
			public Burst(float _time, short _count) : this(_time, new MinMaxCurve(_count)) { }
			public Burst(float _time, short _minCount, short _maxCount) : this(_time, new MinMaxCurve(_minCount, _maxCount)) { }
			public Burst(float _time, MinMaxCurve _count) { time = _time; count = _count; }
		}

		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
			public MinMaxCurve startSize { get => system.startSize; set => system.startSize = value; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			/// <summary>Sets burst index; the list grows to hold it.</summary>
			public void SetBurst(int index, Burst burst)
			{
				while (system.bursts.Count <= index) system.bursts.Add(default);
				system.bursts[index] = burst;
			}
		}

		MinMaxCurve startSpeed = new MinMaxCurve(5f), startSize = new MinMaxCurve(1f);
		List<Burst> bursts = new List<Burst>();
		bool playing;

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public bool isPlaying => playing;
		/// <summary>No particle is simulated, so none is alive.</summary>
		public int particleCount => 0;
		public uint randomSeed { get; set; }

		/// <summary>Plays this system and those of its children.</summary>
		public void Play() { foreach (var ps in Systems(true)) ps.playing = true; }
		/// <summary>Stops this system and, with withChildren, those of its children.</summary>
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.playing = false; }

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		public Material trailMaterial { get; set; }
	}
}
