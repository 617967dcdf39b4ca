// Stand-in for the Unity engine (UnityEngine): ParticleSystem, Animator and its types. Plain state, no simulation, for running the game's scripts off-engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// Playback state over scaled time: a non-looping system plays for duration + startLifetime (its last particles).
	public class ParticleSystem : Component
	{
		[field: SerializeField] public float duration { get; set; } = 5f;
		[field: SerializeField] public bool loop { get; set; } = true;
		[field: SerializeField] public float startLifetime { get; set; } = 5f;
		[field: SerializeField] public float playbackSpeed { get; set; } = 1f;
		[field: SerializeField] public float emissionRate { get; set; } = 10f;
		int state;
		float offset, since;

		float Elapsed => offset + (state == 1 ? (Time.time - since) * playbackSpeed : 0f);
		public bool isPlaying => state == 1 && (loop || Elapsed < duration + startLifetime);

		public float time
		{
			get { float e = Elapsed; return duration <= 0f ? 0f : loop ? e % duration : Mathf.Min(e, duration); }
			set { offset = value; since = Time.time; }
		}

		void OnEnable() { Play(false); }
		void OnDisable() { Stop(false); }

		delegate void Each(ParticleSystem p);

		void ForAll(bool withChildren, Each action)
		{
			if (!withChildren)
				action(this);
			else
				foreach (var p in GetComponentsInChildren<ParticleSystem>())
					action(p);
		}

		public void Play(bool withChildren = true)
		{
			ForAll(withChildren, p =>
			{
				if (p.isPlaying)
					return;
				if (p.state != 2)
					p.offset = 0f;
				p.state = 1;
				p.since = Time.time;
			});
		}

		public void Stop(bool withChildren = true) { ForAll(withChildren, p => { p.state = 0; p.offset = 0f; }); }
		public void Pause(bool withChildren = true) { ForAll(withChildren, p => { if (p.state == 1) { p.offset = p.Elapsed; p.state = 2; } }); }
		// No particles are simulated, so there is nothing to clear or emit.
		public void Clear(bool withChildren = true) { }
	}

	public class RuntimeAnimatorController : Object { }

	public enum AvatarTarget { Root }

	public struct MatchTargetWeightMask
	{
		public Vector3 positionXYZWeight;
		public float rotationWeight;
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; this.rotationWeight = rotationWeight; }
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash, shortNameHash;
		public float normalizedTime, length;
		public bool loop;
		public int nameHash => fullPathHash;
	}

	// Parameters and the current state of each layer, set by Play; there is no state machine, so no transitions.
	// A short state name is taken in layer 0 "Base Layer", layer n "Layer{n+1}"; normalizedTime counts seconds x speed.
	public class Animator : Behaviour
	{
		[field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<int, float> stateStart = new Dictionary<int, float>();

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		/// <summary>
		/// Unity gives the number of layers in the controller; this stub gives 1 for any
		/// controller, however many layers it has.
		/// </summary>
		public int layerCount => runtimeAnimatorController != null ? 1 : 0;
		/// <summary>
		/// The weight is ignored in this stub, unlike Unity, which stores it and blends the layer
		/// by it.
		/// </summary>
		public void SetLayerWeight(int layerIndex, float weight) { }
		float Get(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
		public float GetFloat(string name) => Get(StringToHash(name));
		public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
		public bool GetBool(string name) => Get(StringToHash(name)) != 0f;
		public void SetBool(string name, bool value) { floats[StringToHash(name)] = value ? 1f : 0f; }
		public bool IsInTransition(int layerIndex) => false;
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which moves the given body part toward the
		/// target between the two normalized times.
		/// </summary>
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f) { }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			int l = layer < 0 ? 0 : layer;
			string full = stateName.Contains(".") ? stateName : (l == 0 ? "Base Layer" : "Layer" + (l + 1)) + "." + stateName;
			SetState(l, StringToHash(full), StringToHash(full.Substring(full.LastIndexOf('.') + 1)), normalizedTime);
		}

		void SetState(int layer, int full, int shortName, float normalizedTime)
		{
			// The length is fixed at 1 and loop at true for every state in this stub, unlike
			// Unity, which takes both from the state's clip.
			states[layer] = new AnimatorStateInfo { fullPathHash = full, shortNameHash = shortName, length = 1f, loop = true };
			stateStart[layer] = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			if (!states.TryGetValue(layerIndex, out info))
				return info;
			info.normalizedTime = (Time.time - stateStart[layerIndex]) * speed;
			return info;
		}
	}
}
