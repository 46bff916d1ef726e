/*
 * One quest row in the quest list. It loads its layout, animation and pack, then exposes setters
 * that write into views found by id: the quest number as digit images, the name, the note, a
 * number into "que_mpnum", and the new and clear markers. The setters that look views up change
 * nothing when the view is missing or of another type.
 */
namespace LandeLor
{
	public class clQGuiQuestListButton : clQGuiButton
	{
		public clQGuiQuestListButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
			: base(layer)
		{

		}

		protected override void Awake()
		{
			// Base
			{
				AssetBundleFileInfo fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_quest";
				fi.layout = "quest_sw_btn_quelist_anim_layout";
				fi.anim_list.Add("quest_sw_btn_quelist_anim_anim");
				fi.pack_list.Add("quest_pack");
				AddBundleFileInfo(fi);
			}
		}

		protected override void Initialize()
		{
			// Clears the "que_mp" text; SetUseMp writes to a different id, "que_mpnum".
			LanbeTix.Gfx.ViewBase view = layout.Root.FindViewById("que_mp");

			if (view is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView mp_view = (LanbeTix.Gfx.TextView)view;
				mp_view.Text = "";
			}
			
			SetOutScreenUpdate(true);
		}

		/// <summary>
		/// Height of the root layout; clQGuiQuestList.SetScrollPos sums these heights to find a
		/// panel's scroll offset.
		/// </summary>
		public float GetHeight()
		{
			return this.layout.Root.Height;
		}

		public void SetQuestNumber(int number)
		{
			// Digit-to-UV lookup: entry d is the image for digit d.
			string[] UVDataRef = { "que_listnum_00", "que_listnum_01", "que_listnum_02", "que_listnum_03", "que_listnum_04", "que_listnum_05", "que_listnum_06", "que_listnum_07", "que_listnum_08", "que_listnum_09" };

			LanbeTix.Gfx.ViewBase view0 = layout.Root.FindViewById("num_1");					// クエスト番号1桁目
			LanbeTix.Gfx.ViewBase view1 = layout.Root.FindViewById("num_10");					// クエスト番号2桁目
			LanbeTix.Gfx.ViewBase view2 = layout.Root.FindViewById("num_01");

			// Digits come from the decimal string, so number must be 0 to 99, and a minus sign
			// counts as a character. More than two characters returns with the images untouched.
			string numberText = number.ToString();
			int digitCount = numberText.Length;

			if (digitCount > 2)//テスト文字数制限
			{
				return;
			}

			// One digit, for example 7: num_1 shows UVDataRef[7] and both two-digit slots are
			// hidden.
			if (digitCount == 1)
			{

				if (view0 is LanbeTix.Gfx.ImageView)
				{
					LanbeTix.Gfx.ImageView bg_view = (LanbeTix.Gfx.ImageView)view0;
					bg_view.IsRender = true;
					bg_view.SetTexture(uvMan.GetTexUVList("quest_pack"), uvMan.GetUVData(UVDataRef[number]));
				}

				if (view1 is LanbeTix.Gfx.ImageView)				
				{
					LanbeTix.Gfx.ImageView bg_view = (LanbeTix.Gfx.ImageView)view1;
					bg_view.IsRender = false;
				}
				if (view2 is LanbeTix.Gfx.ImageView)				
				{
					LanbeTix.Gfx.ImageView bg_view = (LanbeTix.Gfx.ImageView)view2;
					bg_view.IsRender = false;
				}
			}
			else
			{
				// Two digits, for example 37: num_1 is hidden, num_10 shows UVDataRef[3] (37 / 10)
				// and num_01 shows UVDataRef[7] (37 % 10).
				if (view0 is LanbeTix.Gfx.ImageView)
				{
					LanbeTix.Gfx.ImageView bg_view = (LanbeTix.Gfx.ImageView)view0;
					bg_view.IsRender = false;
				}

				if (view1 is LanbeTix.Gfx.ImageView)
				{
					LanbeTix.Gfx.ImageView bg_view = (LanbeTix.Gfx.ImageView)view1;
					bg_view.IsRender = true;
					bg_view.SetTexture(uvMan.GetTexUVList("quest_pack"), uvMan.GetUVData(UVDataRef[number / 10]));
				}
				if (view2 is LanbeTix.Gfx.ImageView)
				{
					LanbeTix.Gfx.ImageView bg_view = (LanbeTix.Gfx.ImageView)view2;
					bg_view.IsRender = true;
					bg_view.SetTexture(uvMan.GetTexUVList("quest_pack"), uvMan.GetUVData(UVDataRef[number % 10]));
				}
			}
		}

		public void SetQuestName(clQGuiBase view)
		{
			LanbeTix.Gfx.ViewBase localView;
			localView = layout.Root.FindViewById("quename");

			// The child view is added only when "quename" is an AutoScrollView, and only after its
			// scroll area and scroll type are set.
			if (localView is LanbeTix.Gfx.AutoScrollView)
			{
				LanbeTix.Gfx.AutoScrollView view2 = (LanbeTix.Gfx.AutoScrollView)localView;
				view2.ScrollArea = LanbeTix.Gfx.AutoScrollView.EScrollArea.content;
				view2.ScrollType = LanbeTix.Gfx.AutoScrollView.EScrollType.start_end_stop;

				AddInScrollViewX("quename", view);
			}
		}

		/// <summary>
		/// Writes the text directly into the button's own text view instead of adding a child view.
		/// </summary>
		public void SetQuestName(string questName)
		{
			SetText("sw_btn_quelist_questname", questName, true, false);
		}

		public void SetQuestNote(string text)
		{
			LanbeTix.Gfx.ViewBase view = layout.Root.FindViewById("questnote");
			
			if (view is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView questnoteView = (LanbeTix.Gfx.TextView)view;
				questnoteView.Text = text;
			}
		}

		public void SetUseMp(int mpnum)
		{
			LanbeTix.Gfx.ViewBase view = layout.Root.FindViewById("que_mpnum");
			
			if (view is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView mpnumView = (LanbeTix.Gfx.TextView)view;
				mpnumView.Text = mpnum.ToString();
			}
		}

		/// <summary>
		/// The new and clear markers are shown or hidden on each call, so false hides a marker that
		/// was set earlier.
		/// </summary>
		public void SetIsNew(bool isNew)
		{
			LanbeTix.Gfx.ViewBase view = layout.Root.FindViewById("new");

			if (view is LanbeTix.Gfx.ImageView)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)view;
				imageView.IsRender = isNew;
			}
		}
		public void SetIsClear(bool isClear)
		{
			LanbeTix.Gfx.ViewBase view = layout.Root.FindViewById("clear");

			if (view is LanbeTix.Gfx.ImageView)
			{
				LanbeTix.Gfx.ImageView imageView = (LanbeTix.Gfx.ImageView)view;
				imageView.IsRender = isClear;
			}
		}
		public void SetIsLock(bool isLock)
		{

		}
		public void SetKeyIcon(int key)
		{
		}
	};
}
