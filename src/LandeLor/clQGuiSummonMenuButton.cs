/*
 * Drives one entry of the summon list, whose art comes from two downloaded files. The `common`
 * queue loads a UV-list text into m_uvData; subclasses start that load in Awake. The `bundle`
 * queue loads a texture. SetNameTexture paints the texture as soon as it arrives. SetBunnerTexture
 * only stores it, and AttachBunnerTexture paints it later. Both painting paths parse m_uvData, so
 * the common load must have finished first, which CommonLoadedEnd and TextureLoadedEnd let callers
 * poll. It also shows a clamped two-digit time-limit counter and forwards a count to a child
 * widget.
 */
using System;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonMenuButton : clQGuiButton
	{
		
		public clQGuiSummonMenuButton() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		
		protected override void Awake()
		{
			// Two separate queues let the UV-list load and the texture load be polled on their
			// own.
			this.bundle = new AssetBundleRequests(150);
			this.common = new AssetBundleRequests(150);
			this.m_Count = new clQGuiSummonMenuButtonCount();
			// The count widget is attached under the "list_num" anchor, and SetNum forwards to it.
			base.AddChild("list_num", this.m_Count);
		}

		
		/// <summary>
		/// Returns true once the common queue no longer reports a load in progress, meaning
		/// m_uvData may now be filled.
		/// </summary>
		public bool CommonLoadedEnd()
		{
			return !this.common.IsTrying();
		}

		
		public bool TextureLoadedEnd()
		{
			return !this.bundle.IsTrying();
		}
		
		
		protected override void Initialize()
		{
			// The light view's ID embeds BundleIdentifier, so a subclass must set that field in
			// Awake, before Initialize runs.
			this.m_Picture = (((AbsoluteLayout)base.layout.Root.FindViewById("sumlist")).FindViewById("base") as ImageView);
			this.m_Light = (base.layout.Root.FindViewByExId("sumlist_" + this.BundleIdentifier + "_base") as ImageView);
			this.m_Note = (base.layout.Root.FindViewById("setumeitxt") as TextView);
			this.m_DailyFree = (base.layout.Root.FindViewById("muryo") as ImageView);
			this.m_Light.IsOutScreenUpdate = true;
		}

		
		public void SetNameTexture(int TextureId)
		{
			// D4 pads the ID to four digits: TextureId 12 gives "Dl_Tex_summon_0012_" followed by
			// the current language setting.
			string texname =string.Format("Dl_Tex_summon_{0:D4}_{1}", TextureId, LanbeTix.Singleton<global::LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage);
			UnityEngine.Debug.Log("texture_name : " + texname);
			// The picture and light views are captured now in RequestParam, so the callback paints
			// the views that existed when the request was made.
			this.bundle.Request(texname + ".xab", AssetBundleRequest.CreateCallBack<clQGuiSummonMenuButton.RequestParam>(new AssetBundleRequest.CallBackBind<clQGuiSummonMenuButton.RequestParam>.CallBack(this.LoadedBundleTexture), new clQGuiSummonMenuButton.RequestParam(texname, this.m_Picture, this.m_Light)), true);
		}

		
		public void SetBunnerTexture(int TextureId)
		{
			string texname = string.Format("Dl_Tex_summon_{0:D4}_{1}", TextureId, LanbeTix.Singleton<global::LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage);
			UnityEngine.Debug.Log("texture_name : " + texname);
			// Uses the same file name as SetNameTexture, but the callback only stores the texture;
			// AttachBunnerTexture must be called after it arrives.
			this.bundle.Request(texname + ".xab", AssetBundleRequest.CreateCallBack<string>(new AssetBundleRequest.CallBackBind<string>.CallBack(this.LoadedBunnerTexture), texname), true);
		}

		
		public void AttachBunnerTexture()
		{
			// Needs both m_uvData from LoadedCommonUVData and m_Texture from LoadedBunnerTexture,
			// so call it only after both queues have finished.
			this.m_UvMan.Initialize(System.Text.Encoding.UTF8.GetBytes(this.m_uvData), this.m_Texture);
			// The keys follow BundleIdentifier: "2000" selects list "dl_summon_2000_pack" and
			// entry "sum_btn_list_pic_2000". The picture and light views get the same image.
			TexUVList texUVList = this.m_UvMan.GetTexUVList("dl_summon_" + this.BundleIdentifier + "_pack");
			TexUVData uVData = texUVList.GetUVData("sum_btn_list_pic_" + this.BundleIdentifier);
			this.m_Picture.SetTexture(texUVList, uVData);
			this.m_Light.SetTexture(texUVList, uVData);
		}

		
		public void SetNoteText(string text)
		{
		}
		
		
		public void SetDailyFree(bool is_free)
		{
			this.m_DailyFree.Show = is_free;
		}

		
		public void SetTimeLimitDraw(bool isDraw)
		{
			// All five time-limit views are shown or hidden together, whatever the digit count.
			// SetTimeLimitNum then picks which digit views stay visible.
			ImageView imageView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_base");
			imageView.Show = isDraw;
			imageView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_ato");
			imageView.Show = isDraw;
			imageView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_1");
			imageView.Show = isDraw;
			imageView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_10");
			imageView.Show = isDraw;
			imageView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_01");
			imageView.Show = isDraw;
		}

		
		public void SetTimeLimitNum(int num,int type)
		{
			// Clamping keeps the counter to at most two digits: 150 becomes 99 and draws as tens 9
			// and units 9.
			num = (num > 99) ? 99 : num;
			int length = num.ToString().Length;
			ImageView atoView = base.layout.Root.FindViewByExId("swtex_ato_ato") as ImageView;
			// Uses the base class's uvMan, which holds summon_01_pack, not m_UvMan. Types 0 and 1
			// pick sum_ato_00 and sum_ato_01, and any other value falls to sum_ato_02.
			if (type == 0)
			{
				atoView.SetTexture(this.uvMan.GetTexUVList("summon_01_pack"), this.uvMan.GetUVData("sum_ato_00"));
			}
			else if (type == 1)
			{
				atoView.SetTexture(this.uvMan.GetTexUVList("summon_01_pack"), this.uvMan.GetUVData("sum_ato_01"));
			}
			else
			{
				atoView.SetTexture(this.uvMan.GetTexUVList("summon_01_pack"), this.uvMan.GetUVData("sum_ato_02"));
			}
			// A single digit uses its own centred view: 7 draws "sum_atonum_07" there and hides
			// the tens and units views.
			if (length == 1)
			{
				ImageView oneView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_1");
				oneView.Show = true;
				ImageView tensView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_10");
				tensView.Show = false;
				ImageView unitsView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_01");
				unitsView.Show = false;
				oneView.SetTexture(this.uvMan.GetTexUVList("summon_01_pack"), this.uvMan.GetUVData("sum_atonum_0" + num.ToString()));
			}
			else
			{
				ImageView oneView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_1");
				oneView.Show = false;
				ImageView tensView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_10");
				tensView.Show = true;
				ImageView unitsView = (ImageView)base.layout.Root.FindViewByExId("swtex_ato_atonum_01");
				unitsView.Show = true;
				// Two digits split by division: 42 gives "sum_atonum_04" in the tens view and
				// "sum_atonum_02" in the units view.
				tensView.SetTexture(this.uvMan.GetTexUVList("summon_01_pack"), this.uvMan.GetUVData("sum_atonum_0" + num / 10));
				unitsView.SetTexture(this.uvMan.GetTexUVList("summon_01_pack"), this.uvMan.GetUVData("sum_atonum_0" + num % 10));
			}
		}
		
		
		public void SetNum(int value)
		{
			this.m_Count.SetNum(value);
		}

		public override void Out()
		{
			// Animations on the layout are stopped before the base exit logic runs.
			base.layout.Root.StopAllAnim();
			base.Out();
		}
		
		
		protected void LoadedCommonUVData(AssetBundleRequest rq, string name)
		{
			// On error m_uvData is left as it was, so the painting methods have no UV text if this
			// was the first load.
			if (rq.HasError())
			{
				return;
			}
			// The loaded objects are cached globally under the request name. The first object's
			// text becomes the UV data.
			LanbeTix.Singleton<global::LandeLor.Game.BelratorGlobal>.Instance.AddCache(name, rq.Response.Objects);
			UnityEngine.Object @object = rq.Response.Objects[0];
			this.m_uvData = @object.ToString();
		}

		
		protected void LoadedBundleTexture(AssetBundleRequest rq, clQGuiSummonMenuButton.RequestParam param)
		{
			UnityEngine.Debug.Log("callback LoadedBundleTexture");
			if (rq.HasError())
			{
				return;
			}
			// The texture is the first returned object. It is parsed with m_uvData, so this
			// callback depends on the common load having already finished.
			this.m_UvMan.Initialize(System.Text.Encoding.UTF8.GetBytes(this.m_uvData), (rq.Response.Objects[0] as UnityEngine.Texture2D));
			TexUVList texUVList = this.m_UvMan.GetTexUVList("dl_summon_" + this.BundleIdentifier + "_pack");
			TexUVData uVData = texUVList.GetUVData("sum_btn_list_pic_" + this.BundleIdentifier);
			param.picture.SetTexture(texUVList, uVData);
			param.light.SetTexture(texUVList, uVData);
		}
		
		
		protected void LoadedBunnerTexture(AssetBundleRequest rq, string name)
		{
			UnityEngine.Debug.Log("callback LoadedBunnerTexture");
			if (rq.HasError())
			{
				return;
			}
			// The loaded objects are cached under the file name, and the texture is kept for
			// AttachBunnerTexture.
			LanbeTix.Singleton<global::LandeLor.Game.BelratorGlobal>.Instance.AddCache(name, rq.Response.Objects);
			this.m_Texture = (rq.Response.Objects[0] as UnityEngine.Texture2D);
		}
		
		
		private clQGuiSummonMenuButtonCount m_Count;
				
		/// <summary>
		/// Set by each subclass in Awake ("0000", "1000" or "2000"). It selects the UV list, the
		/// picture entry and the light view ID.
		/// </summary>
		protected string BundleIdentifier;
		
		protected AssetBundleRequests common;
		
		protected AssetBundleRequests bundle;
		
		/// <summary>
		/// Raw UV-list text, filled only by LoadedCommonUVData.
		/// </summary>
		private string m_uvData;
		
		private UnityEngine.Texture2D m_Texture;

		
		/// <summary>
		/// Separate from the base uvMan. It is re-initialised with the downloaded UV text and
		/// texture each time one is painted.
		/// </summary>
		private TexUVListManager m_UvMan = new TexUVListManager();
		
		private int type;
		
		private TextView m_Note;
		
		private TextView m_TimeLimit;
		
		private ImageView m_DailyFree;
		
		private ImageView m_Picture;
		
		private ImageView m_Light;
		
		/// <summary>
		/// Carries the target views into the texture-load callback.
		/// </summary>
		protected class RequestParam
		{
			
			public RequestParam(string texname, ImageView picture, ImageView light)
			{
				this.texname = texname;
				this.picture = picture;
				this.light = light;
			}
			
			public string texname;
			
			public ImageView picture;
			
			public ImageView light;
		}
	}
}
