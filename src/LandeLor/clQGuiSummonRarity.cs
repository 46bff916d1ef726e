/*
 * Rarity animation child that counts as ended whenever its phase is ON_00, which Hide sets
 * directly.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonRarity : clQGuiBase
	{
		public clQGuiSummonRarity()
			:base(PostRenderManager.emGuiLayer.DEFAULT)
		{}

		public void SetAnimeFrame(int frame)
		{
			layout.Root.StartAllAnimGoStop(frame,frame);
		}

		public void Hide()
		{
			m_phase = emPhase.ON_00;
		}
		public bool IsAnimeEnd()
		{
			return (m_phase == emPhase.ON_00);
		}
	}
}
