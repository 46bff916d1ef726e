/*
 * A battle command button built on clQGuiButton, with a name label, a short label, an attribute
 * icon and an ability sub-layout. InitializeChild sets a placeholder name and looks up the "abi"
 * layout that PlayPanelChange uses. The text and icon methods look up their view by id on every
 * call, and do nothing when the view is missing or of another type. Touch plays the "push_"
 * animation and moves the phase to ANIM_TOUCH.
 */
using UnityEngine;
using LanbeTix.Gfx;
using LanbeTix;

namespace LandeLor
{
	/// <summary>
	/// バトルのコマンドのボタン
	/// </summary>
	public class clQGuiBtlCtgBtn : clQGuiButton
	{
		private AbsoluteLayout m_ability;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlCtgBtn() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			// バトル
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_ctg_btn_anim_layout";
			info.anim_list.Add("battle_sw_ctg_btn_anim_anim");
			info.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
				
			AssetBundleFileInfo info0 = new AssetBundleFileInfo();
			info0.bundle = "Layout_common";
			info0.pack_list.Add("common_00_pack");
			AddBundleFileInfo(info0);
		}
		
		/// <summary>
		/// 子の初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
			ChangeText("AAA");
			
			// m_ability stays null until this runs, so PlayPanelChange needs InitializeChild to
			// have run first.
			m_ability = layout.Root.FindViewById("abi") as AbsoluteLayout;
		}
		
		public void SetAttribute(int attrNo)
		{
			ViewBase imageView = layout.Root.FindViewByExId("sw_ctg_btn_type");
			
			if(imageView is ImageView)
			{
				TexUVList uvList = uvMan.GetTexUVList(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
				ImageView view = imageView as ImageView;
				// "D2" pads to two digits, so attribute 3 looks up "battle_ctg_type_03". If no UV
				// data is found, the icon is left unchanged.
				string name = "battle_ctg_type_" + attrNo.ToString("D2");
				TexUVData uvData = uvMan.GetUVData(name);
				if(uvData != null)
				{
					view.SetTexture(uvList, uvData);
				}
			}
		}

		/// <summary>
		/// テキスト変更
		/// </summary>
		public void ChangeText(string str)
		{
			ViewBase textView = layout.Root.FindViewById("ctg_name");
			
			if(textView is TextView)
			{
				TextView view = textView as TextView;
				view.Text = str;
			}
		}
		
		/// <summary>
		/// テキスト変更
		/// </summary>
		public void SetText(string name, string str)
		{
			ViewBase textView = layout.Root.FindViewById(name);
			
			if(textView is TextView)
			{
				TextView view = textView as TextView;
				view.Text = str;
			}
		}
		
		/// <summary>
		/// テキストを得る
		/// </summary>
		public string GetText(string name)
		{
			ViewBase textView = layout.Root.FindViewById(name);
			
			if(textView is TextView)
			{
				TextView view = textView as TextView;
				return view.Text;
			}
			
			// An id that is missing, or that is not a text view, gives an empty string rather than
			// null.
			return string.Empty;
		}

		/// <summary>
		/// パネルの切り替え演出
		/// </summary>
		public void PlayPanelChange(bool isAbility)
		{
			// Plays the "st_" animations on the whole button, then passes isAbility to the ability
			// layout.
			layout.Root.StartAllAnimGoStop("st_");
			m_ability.SetShowAllAnimation(isAbility);
		}

		/// <summary>
		/// プッシュ
		/// </summary>
		public void Touch()
		{
			layout.Root.StartAllAnimGoStop("push_");
			m_phase = emPhase.ANIM_TOUCH;
		}
	}
}
