/*
 * Displays a chain count of 0 to 99 as one or two digit images. SetChainNum clamps the value and
 * redraws at once. DoUpdate drives the phases: when the entry animation ends, it starts the
 * looping "lo_" animation, enables touch, redraws the digits and moves to ON_00. When the closing
 * animation ends in ANIM_EN, the view is turned off, and in OFF_00 the root layout is disabled.
 */
using LanbeTix.Gfx;
using LanbeTix;

namespace LandeLor
{
	/// <summary>
	/// バトルのチェイン数表示
	/// </summary>
	public class clQGuiBtlChain : clQGuiBase
	{
		private int m_chain_num;	// チェーン数

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlChain() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }
		
		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_swtex_chain_layout";
			info.anim_list.Add("battle_swtex_chain_anim");
			info.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
			
			m_chain_num = 0;
		}
		
		/// <summary>
		/// 子の初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{

			
			switch(m_phase)
			{
			case emPhase.ANIM_IN:
				if(!layout.Root.CheckAnimation())
				{
					layout.Root.StartAllAnimLoop("lo_");
					EnableTouchCheck(true, true);
					// Re-applies the stored count once the entry animation has finished.
					ChainNumUpdate();
					m_phase = emPhase.ON_00;
				}
				break;
				
			case emPhase.ANIM_EN:
				if(!layout.Root.CheckAnimation())
				{
					Off();
				}
				break;
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}

		/// <summary>
		/// チェイン数の更新
		/// </summary>
		private void ChainNumUpdate()
		{
			// Example: 37 gives a tens digit of 3 and a ones digit of 7, while 5 gives 0 and 5
			// with isCost0 true.
			int costDigit10 = m_chain_num / 10;
			int costDigit1 = m_chain_num % 10;
			bool isCost0 = (m_chain_num < 10);
			string digit10TexName = "battle_chain_num_" + costDigit10;
			string digit1TexName  = "battle_chain_num_" + costDigit1;
			
			AbsoluteLayout numLayout_10 = layout.FindViewById("num_10") as AbsoluteLayout;
			AbsoluteLayout numLayout_01 = layout.FindViewById("num_01") as AbsoluteLayout;
			AbsoluteLayout numLayout_1  = layout.FindViewById("num_1")  as AbsoluteLayout;
			ImageView num_01 = numLayout_01.FindViewById("num") as ImageView;
			ImageView num_10 = numLayout_10.FindViewById("num") as ImageView;
			ImageView num_1 = numLayout_1.FindViewById("num") as ImageView;
			
			TexUVList uvList = uvMan.GetTexUVList(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			// Below 10, only the "num_1" view is shown, holding the ones digit; from 10 upward,
			// "num_01" and "num_10" are shown and "num_1" is hidden.
			if(isCost0)
			{
				num_01.IsRender = false;
				num_10.IsRender = false;
				num_1.IsRender = true;
				num_1.SetTexture(uvList, uvMan.GetUVData(digit1TexName));
			}
			else
			{
				num_01.IsRender = true;
				num_10.IsRender = true;
				num_1.IsRender = false;
				// The tens texture goes into the "num_01" view and the ones texture into "num_10";
				// for 37, "num_01" shows 3 and "num_10" shows 7.
				num_01.SetTexture(uvList, uvMan.GetUVData(digit10TexName));
				num_10.SetTexture(uvList, uvMan.GetUVData(digit1TexName));
			}
		}
		
		/// <summary>
		/// チェイン数をセット
		/// </summary>
		/// <param name="value"> 値</param>
		public void SetChainNum(int value)
		{
			m_chain_num = value;
			// Clamped to 0..99 because only two digit slots exist; for example, 150 becomes 99 and
			// -3 becomes 0.
			if(m_chain_num < 0)
			{
				m_chain_num = 0;
			}
			if(m_chain_num > 99)
			{
				m_chain_num = 99;
			}
			
			ChainNumUpdate();
		}
		
		/// <summary>
		/// チェイン数の取得
		/// </summary>
		public int GetChainNum()
		{
			return m_chain_num;
		}
	}
}
