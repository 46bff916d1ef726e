using LandeLor.Core;

namespace LandeLor
{
	/// <summary>
	/// Callback object a scene hands to its panels (SetDelegate). The panel calls OnEdgeFunc /
	/// OffEdgeFunc when a button is pressed or released, HoldFunc while it is held and
	/// AnimeEndFunc once the button's press animation has ended; the arguments are whatever that
	/// panel passes (an index, a button). A subclass overrides the calls it cares about and reaches
	/// its scene through ParentScene.
	/// The result tells the panel whether to go on with its own handling of the touch this
	/// frame: false (what every handler here returns) means the delegate has taken it, so e.g.
	/// a text area calls AnimeEndFunc right after an OffEdgeFunc that returned false.
	/// </summary>
	public class InputDelegate
	{
		private MainSceneBase m_parentScene;

		public InputDelegate(MainSceneBase parent)
		{
			m_parentScene = parent;
		}

		/// <summary>
		/// The scene that created this delegate; subclasses cast it to their own scene type.
		/// </summary>
		public MainSceneBase ParentScene
		{
			get { return m_parentScene; }
		}

		public virtual bool OnEdgeFunc(params object[] param)
		{
			return false;
		}

		public virtual bool OffEdgeFunc(params object[] param)
		{
			return false;
		}

		public virtual bool HoldFunc(params object[] param)
		{
			return false;
		}

		public virtual bool AnimeEndFunc(params object[] param)
		{
			return false;
		}
	}
}
