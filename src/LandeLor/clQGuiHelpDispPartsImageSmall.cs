/*
 * Small help image part using the "help_sw_b_sub_parts01_1" layout. Initialize finds the "pic"
 * image view. DoResourceInitialized then textures it from HelpTextureManager, using the id given
 * to the constructor. SetTexture and SetTextureById both need Initialize to have run first.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiHelpDispPartsImageSmall : clQGuiHelpDispPartsBase
	{
		private string m_image_id;

		private LanbeTix.Gfx.ImageView m_Image;

		public clQGuiHelpDispPartsImageSmall()
		{
		}

		public clQGuiHelpDispPartsImageSmall(string image_id)
		{
			this.m_image_id = image_id;
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_help";
			item.layout = "help_sw_b_sub_parts01_1_layout";
			item.pack_list.Add("help_pack");
			base.AddBundleFileInfo(item);
		}

		protected override void Initialize()
		{
			this.m_Image = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewById("pic");
		}

		public void SetTexture(TexUVList list, TexUVData data)
		{
			this.m_Image.SetTexture(list, data);
		}

		public void SetTextureById(string id)
		{
			// One lookup supplies both the texture list and the UV data for the id.
			stTexUVInfo uVInfo = Singleton<HelpTextureManager>.Instance.GetUVInfo(id);
			this.m_Image.SetTexture(uVInfo.UVList, uVInfo.UVData);
		}

		public override void DoResourceInitialized()
		{
			this.SetTextureById(this.m_image_id);
		}
	}
}
