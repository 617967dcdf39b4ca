// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems): Text, Scrollbar, PointerEventData. Plain, for running the game's scripts off-engine.
namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Start() { }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Text : UIBehaviour
	{
		[field: SerializeField] public string text { get; set; } = "";
	}

	// Unity's Scrollbar is a Selectable; only its pointer down/up virtuals are used here.
	public class Scrollbar : UIBehaviour
	{
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}
}
