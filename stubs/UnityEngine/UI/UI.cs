// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems): Text, Scrollbar, PointerEventData. Plain, for running the game's scripts off-engine.
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int pointerId { get; set; }
		public int clickCount { get; set; }
		public InputButton button { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Start() { }
		public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Text : UIBehaviour
	{
		[field: SerializeField] public string text { get; set; } = "";
		[field: SerializeField] public Color color { get; set; } = Color.white;
		[field: SerializeField] public Font font { get; set; }
		[field: SerializeField] public int fontSize { get; set; } = 14;
		[field: SerializeField] public TextAnchor alignment { get; set; }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[field: SerializeField] public bool interactable { get; set; } = true;
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
	}
}
