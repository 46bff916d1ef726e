/*
 * Defines the name belts for the battle CM bundle. clQGuiCMBelt loads the player belt, keeps it
 * updating and drawing off-screen and oversized, and writes a name into "sw_name_cm_name".
 * clQGuiCMBeltEnemy keeps that behaviour but uses the background layer and the enemy belt layout.
 * clQGuiCMName loads its own name layout and caches its text view in Initialize. It sets the text
 * either directly or from a message bank and label.
 */
using LanbeTix.Gfx;
using UnityEngine;

namespace LandeLor
{
	public class clQGuiCMBelt : clQGuiBase
	{
		public clQGuiCMBelt(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT) : base(layer) { }

		protected override void Awake()
		{
			// CM用帯 プレイヤー
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle_cm";
			info.layout = "battle_cm_root_obi_player_one_layout";
			info.anim_list.Add("battle_cm_root_obi_player_one_anim");
			info.pack_list.Add( "battle_cm_pack" );
			AddBundleFileInfo( info );
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			
			// 画面外も描画する
			this.SetOutScreenUpdate(true);
			// Applied after base.Initialize, and inherited by the enemy belt as well.
			SetIsOverSizeDraw(true);
		}
		
		public void SetText(string name)
		{
			SetText("sw_name_cm_name", name, true, false);
		}
	}

	public class clQGuiCMBeltEnemy : clQGuiCMBelt
	{
		public clQGuiCMBeltEnemy():base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.BACKGROUND) { }
		
		/// <summary>
		/// Overrides Awake without calling the base, so only the enemy layout is registered, not
		/// the player one.
		/// </summary>
		protected override void Awake()
		{
			// CM用帯 エネミー
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle_cm";
			info.layout = "battle_cm_root_obi_enemy_layout";
			info.anim_list.Add("battle_cm_root_obi_enemy_anim");
			info.pack_list.Add( "battle_cm_pack" );
			AddBundleFileInfo( info );
		}
	}
	
	class clQGuiCMName : clQGuiBase
	{
		private TextView m_text;
		public clQGuiCMName():base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }
		
		protected override void Awake()
		{
			// 名前
			AssetBundleFileInfo info0 = new AssetBundleFileInfo();
			info0.bundle = "Layout_battle_cm";
			info0.layout = "battle_cm_root_obi_enemy2_layout";
			info0.anim_list.Add("battle_cm_root_obi_enemy2_anim");

			info0.pack_list.Add( "battle_cm_pack" );
			AddBundleFileInfo( info0 );
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			// m_text stays null until this runs, and both SetText overloads use it directly.
			m_text = layout.FindViewByExId("sw_name_cm_name") as TextView;
		}
		
		public void SetText(string Text)
		{
			m_text.Text = Text;
		}
		
		public void SetText(string Bank, string Label)
		{
			m_text.Text = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage(Bank, Label);
		}
	}
}
