/*
 * Result root variant that attaches the great result panel at res_01 as m_res.
 */
namespace LandeLor
{
	public class clQGuiInfiniteEstimateResRootGreat : clQGuiInfiniteEstimateResRoot
	{
		public clQGuiInfiniteEstimateResRootGreat()
		{
		}

		protected override void doAwake()
		{
			this.m_res = new clQGuiInfiniteEstimateResGreat();
			this.AddChild("res_01", this.m_res);
		}
	}
}
