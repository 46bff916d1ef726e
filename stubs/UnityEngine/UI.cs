// Plain stand-in for the Unity engine (no renderer): the uGUI image the code touches
// (UnityEngine.UI.Image and its bases) as a component on a RectTransform.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	/// <summary>Adding one turns the object's Transform into a RectTransform, as in Unity.</summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : EventSystems.UIBehaviour { }

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic { }
}
