// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, onEnabled, started;
		Messages.Info m_Info;
		internal Messages.Info info { get { return m_Info ?? (m_Info = Messages.For(GetType())); } }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		/// <summary>
		/// Assignment goes to the GameObject, which in this stub accepts any string, while Unity
		/// throws when the tag is not defined.
		/// </summary>
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		internal virtual bool isOn { get { return true; } }

		// Brings the messages up to date with the object's state: Awake once when live, then OnEnable/OnDisable.
		internal void Sync()
		{
			if (destroyed) return;
			if (!awoken && go.Live)
			{
				awoken = true;
				Messages.Call(this, info.Awake, null);
			}
			SetOn(!destroyed && go.Live && isOn);
			if (!go.Live) Coroutines.StopAll(this);
		}
		internal void SetOn(bool on)
		{
			if (on == onEnabled) return;
			onEnabled = on;
			PlayerLoop.liveVersion++;
			Messages.Call(this, on ? info.OnEnable : info.OnDisable, null);
		}

		internal void DestroyComponent()
		{
			SetOn(false);
			Coroutines.StopAll(this);
			if (awoken) Messages.Call(this, info.OnDestroy, null);
			destroyed = true;
			go.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { if (m_Enabled == value) return; m_Enabled = value; Sync(); } }
		internal override bool isOn { get { return m_Enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
	}
}
