/*
 * Result root variant that attaches the good result panel at res_01 as m_res.
 */
namespace LandeLor
{
	public class clQGuiInfiniteEstimateResRootGood : clQGuiInfiniteEstimateResRoot
	{
		public clQGuiInfiniteEstimateResRootGood()
		{
		}

		protected override void doAwake()
		{
			this.m_res = new clQGUiInfiniteEstimateResGood();
			this.AddChild("res_01", this.m_res);
		}
	}
}
