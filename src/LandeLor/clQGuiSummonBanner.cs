/*
 * Shows a rotating summon banner built from a downloaded texture bundle. SetBunner requests the
 * texture bundle for the current language. Its callback registers each texture under
 * BundleIdentifier plus an index and puts texture 0 into the first slot. DoUpdate alternates two
 * image slots: while one loops, SetNextTexture writes the following texture into the other and Go
 * switches to it, either on a touch of "waku_l" or after mWaitCount seconds. LoadCommonUvList
 * separately requests a uv list bundle and keeps its first object's text. CommonLoadedEnd and
 * TextureLoadedEnd let callers poll the two loaders.
 */
using System;

namespace LandeLor
{
	public class clQGuiSummonBanner : clQGuiBase
	{
		private AssetBundleRequests common = new AssetBundleRequests(150);

		private AssetBundleRequests bundle = new AssetBundleRequests(150);

		/// <summary>
		/// Seconds a banner stays before DoUpdate advances it. mTimer adds Time.deltaTime against
		/// it and is reset to 0 each time an ANIM_IN or ANIM_GO animation ends.
		/// </summary>
		private float mWaitCount = 5f;

		/// <summary>
		/// Number of textures from the last successful bundle load. ON_00 only rotates when it is
		/// above 1, and it is the modulus for every texture index.
		/// </summary>
		private int mTextureNum;

		/// <summary>
		/// Index of the texture currently in front. ANIM_GO advances it by one modulo mTextureNum
		/// once the switch animation ends, so with 3 textures, 2 wraps to 0.
		/// </summary>
		private int mNowTextureId;

		private float mTimer;

		private int mStep;

		/// <summary>
		/// Prefix of the texture keys in m_UvMan, read by the load callback and by every
		/// SetNextTexture. LoadCommonUvList and SetBunner both overwrite it, so calling
		/// LoadCommonUvList after SetBunner changes the prefix used to look the textures up.
		/// </summary>
		private string BundleIdentifier;

		private string m_uvData;

		/// <summary>
		/// Set only when LoadedBundleTexture finishes without error and cleared by SetBunner, so
		/// after a failed load TextureLoadedEnd stays false.
		/// </summary>
		private bool mLoadedEnd;

		private LanbeTix.Gfx.TexUVListManager m_UvMan = new LanbeTix.Gfx.TexUVListManager();

		public clQGuiSummonBanner() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_summon";
			assetBundleFileInfo.pack_list.Add("summon_02_pack");
			assetBundleFileInfo.layout = "summon_sw_summonbanner_anim_layout";
			assetBundleFileInfo.anim_list.Add("summon_sw_summonbanner_anim_anim");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
		}

		protected override void DoUpdate()
		{
			LanbeTix.TouchInfo touchInfo = LanbeTix.InputManager.Instance.GetTouchInfo(0);
			switch (this.m_phase)
			{
			case clQGuiBase.emPhase.ANIM_IN:
				if (!this.layout.Root.CheckAnimation())
				{
					this.layout.Root.StartAllAnimLoop("lo_");
					this.EnableTouchCheck(true, true);
					this.m_phase = clQGuiBase.emPhase.ON_00;
					this.mTimer = 0f;
				}
				break;
			case clQGuiBase.emPhase.ON_00:
				// With one texture or none there is nothing to rotate to, so ON_00 neither reads
				// touches nor counts time.
				if (this.mTextureNum > 1)
				{
					if (touchInfo != null)
					{
						// Tapping the "waku_l" view skips the wait. ON_00 fills slot 01 and passes
						// 1 to Go, while ON_01 fills slot 00 and passes 0.
						string touchedId = this.layout.TouchUpdate(touchInfo);
						if (touchedId.Equals("waku_l"))
						{
							this.SetNextTexture(1);
							this.Go(1);
						}
					}
					this.mTimer += UnityEngine.Time.deltaTime;
					if (this.mTimer >= this.mWaitCount)
					{
						this.SetNextTexture(1);
						this.Go(1);
					}
				}
				break;
			case clQGuiBase.emPhase.ON_01:
				if (touchInfo != null)
				{
					string touchedId = this.layout.TouchUpdate(touchInfo);
					if (touchedId.Equals("waku_l"))
					{
						this.SetNextTexture(0);
						this.Go(0);
					}
				}
				this.mTimer += UnityEngine.Time.deltaTime;
				if (this.mTimer >= this.mWaitCount)
				{
					this.SetNextTexture(0);
					this.Go(0);
				}
				break;
			case clQGuiBase.emPhase.ANIM_GO:
				if (!this.layout.Root.CheckAnimation())
				{
					// m_go_target picks the loop for the slot now in front: target 1 loops "lo_01"
					// and waits in ON_01, anything else loops "lo_" and waits in ON_00.
					if (this.m_go_target == 1)
					{
						this.layout.Root.StartAllAnimLoop("lo_01");
						this.m_phase = clQGuiBase.emPhase.ON_01;
					}
					else
					{
						this.layout.Root.StartAllAnimLoop("lo_");
						this.m_phase = clQGuiBase.emPhase.ON_00;
					}
					this.mTimer = 0f;
					this.mNowTextureId++;
					this.mNowTextureId %= this.mTextureNum;
				}
				break;
			}
		}

		private void SetNextTexture(int index)
		{
			// Slot view ids are "summon_banner00_banner" and "summon_banner01_banner"; the texture
			// goes into the slot about to be shown.
			string id = "summon_banner0" + index + "_banner";
			LanbeTix.Gfx.ImageView imageView = this.layout.Root.FindViewByExId(id) as LanbeTix.Gfx.ImageView;
			// Picks the texture after the current one, wrapping. With 3 textures and mNowTextureId
			// 2, nextIndex is 0, giving key BundleIdentifier + "_0". mNowTextureId itself only
			// moves later, in ANIM_GO.
			int nextIndex = this.mNowTextureId + 1;
			nextIndex %= this.mTextureNum;
			LanbeTix.Gfx.TexUVList texUVList = this.m_UvMan.GetTexUVList(this.BundleIdentifier + "_" + nextIndex);
			LanbeTix.Gfx.TexUVData uVData = this.m_UvMan.GetUVData(this.BundleIdentifier + "_" + nextIndex);
			imageView.SetTexture(texUVList, uVData);
		}

		public void LoadCommonUvList(int type)
		{
			// Type 2 gives "2000" and type 0 gives "0000"; the request name is then
			// "dl_summon_2000_pack_uvlist_" plus the setting language plus ".xab".
			this.BundleIdentifier = (type * 1000).ToString("D4");
			this.common.Request("dl_summon_" + this.BundleIdentifier + "_pack_uvlist_" + LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage + ".xab", AssetBundleRequest.CreateCallBack<int>(new AssetBundleRequest.CallBackBind<int>.CallBack(this.LoadedCommonUVData), 0), true);
		}

		public bool CommonLoadedEnd()
		{
			// True once no request is in flight, including after a failed one, since the callback
			// then returns without storing anything.
			return !this.common.IsTrying();
		}

		public bool TextureLoadedEnd()
		{
			return !this.bundle.IsTrying() && this.mLoadedEnd;
		}

		public void SetBunner(int textureId)
		{
			// For textureId 12 this is "Dl_Tex_summon_banner_0012", and the loaded textures become
			// keys "Dl_Tex_summon_banner_0012_0", "..._1" and so on.
			this.BundleIdentifier = "Dl_Tex_summon_banner_" + textureId.ToString("D4");
			this.mLoadedEnd = false;
			string text = "Dl_Tex_summon_banner_" + textureId.ToString("D4") + "_" + LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage;
			UnityEngine.Debug.Log("texture_name : " + text);
			this.bundle.Request(text + ".xab", AssetBundleRequest.CreateCallBack<int>(new AssetBundleRequest.CallBackBind<int>.CallBack(this.LoadedBundleTexture), 0), true);
		}

		private void LoadedCommonUVData(AssetBundleRequest rq, int index)
		{
			UnityEngine.Debug.Log("callback LoadedCommonUVData");
			if (rq.HasError())
			{
				return;
			}
			UnityEngine.Object @object = rq.Response.Objects[0];
			this.m_uvData = @object.ToString();
		}

		private void LoadedBundleTexture(AssetBundleRequest rq, int index)
		{
			UnityEngine.Debug.Log("callback LoadedBundleTexture");
			if (rq.HasError())
			{
				return;
			}
			AssetObjects objects = rq.Response.Objects;
			// Each object is cast to Texture2D and registered with m_UvMan under BundleIdentifier
			// + "_" + i, the same keys SetNextTexture builds.
			this.mTextureNum = objects.Count;
			for (int i = 0; i < objects.Count; i++)
			{
				UnityEngine.Texture2D texture = objects.Objects[i] as UnityEngine.Texture2D;
				string id = this.BundleIdentifier + "_" + i;
				this.m_UvMan.InitializeSimpleTexture(texture, id);
			}
			// Texture 0 goes into slot 00, the one shown first in ON_00, before mLoadedEnd reports
			// the load as done.
			LanbeTix.Gfx.ImageView imageView = this.layout.Root.FindViewByExId("summon_banner00_banner") as LanbeTix.Gfx.ImageView;
			LanbeTix.Gfx.TexUVList texUVList = this.m_UvMan.GetTexUVList(this.BundleIdentifier + "_" + 0);
			LanbeTix.Gfx.TexUVData uVData = this.m_UvMan.GetUVData(this.BundleIdentifier + "_" + 0);
			imageView.SetTexture(texUVList, uVData);
			this.mLoadedEnd = true;
		}
	}
}
