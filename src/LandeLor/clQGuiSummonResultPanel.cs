/*
 * Result panel for one summoned character. Awake registers its layout and packs and attaches a
 * character widget at "ch". The other methods set the character image, rarity stars, new marker,
 * type icon and name. Initialize hides the widget's favourite, checkbox, rarity and status
 * displays so only the portrait shows.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonResultPanel : clQGuiButton
	{
		public clQGuiSummonResultPanel() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		
		protected override void Awake()
		{
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_summon";
			assetBundleFileInfo.layout = "summon_sw_btn_chdetail_anim_layout";
			assetBundleFileInfo.anim_list.Add("summon_sw_btn_chdetail_anim_anim");
			assetBundleFileInfo.pack_list.Add("summon_04_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_party2";
			assetBundleFileInfo2.pack_list.Add("party_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo2);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo3 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo3.bundle = "Layout_common";
			assetBundleFileInfo3.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo3);
			this.m_character = new clQGuiCharacter();
			base.AddChild("ch", this.m_character);
		}
		
		
		public void ChangeTexture(int id)
		{
			// Only the last four digits are kept: 123456 becomes 3456.
			id %= 10000;
			this.m_character.SetCharacter(id);
		}

		
		public void SetRarity(int rarity,int monster_id)
		{
			int rarityMax = Singleton<global::LandeLor.Game.BelratorGlobal>.Instance.GetMonsterRarityMax(monster_id);
			// Star slots from the monster's maximum rarity upward are hidden. A monster with max 3
			// hides slots 03 and 04.
			for (int i = 0; i < RARITY_MAX; i++)
			{
				ImageView imageView = base.layout.Root.FindViewByExId("swtex_sum_rare_rare_0" + i.ToString()) as ImageView;
				if (i >= rarityMax)
				{
					imageView.Show = false;
				}
			}
			// The first `rarity` slots get the "common_rare_01" image. Visible slots above that
			// keep whatever the layout shows by default.
			for (int i = 0; i < rarity; i++)
			{
				ImageView imageView = base.layout.Root.FindViewByExId("swtex_sum_rare_rare_0" + i.ToString()) as ImageView;
				imageView.SetTexture(this.uvMan.GetTexUVList("common_00_pack"), this.uvMan.GetUVData("common_rare_01"));
			}
		}
		
		
		public void SetIsNew(bool isNew)
		{
			ImageView imageView = base.layout.Root.FindViewByExId("new_new") as ImageView;
			ImageView imageView2 = base.layout.Root.FindViewByExId("new_ef_ef") as ImageView;
			imageView.Show = isNew;
			imageView2.Show = isNew;
		}

		
		public void SetSelType(bool isShow, int type)
		{
			// Type 0 gives "sum_type_00", type 1 gives "sum_type_01", and 2 or more fall back to
			// "sum_type_00". The texture is set even when the icon is hidden.
			string uvname = "sum_type_0" + ((type >= 2) ? "0" : type.ToString());
			ImageView imageView = base.layout.Root.FindViewByExId("sw_sum_chdetail_sel_type") as ImageView;
			imageView.Show = isShow;
			imageView.SetTexture(this.uvMan.GetTexUVList("summon_04_pack"), this.uvMan.GetUVData(uvname));
		}

		
		public void SetName(string name)
		{
			base.SetText("sw_sum_chdetail_chname", name, true, false);
		}
		
		
		public void Initialize()
		{
			this.m_character.SetDispFavorite(false);
			this.m_character.SetDispCheckbox(false);
			this.m_character.HideRarity();
			this.m_character.HideStatus();
		}
		
		
		/// <summary>
		/// Number of star slots in the layout, suffixes 00 to 04.
		/// </summary>
		private const int RARITY_MAX = 5;
				
		private clQGuiCharacter m_character;
	}
}
