/*
 * A scrolling menu of named scene entries drawn with ScaleGUI. The constructor always puts a Back
 * button and a spacer first. Derived menus append entries with the protected Add, which also grows
 * the scroll content. OnGUI returns true once Back or an entry is pressed, and the caller then
 * asks GetNextSceneName, which stays null after Back if no entry was chosen before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;

namespace LandeLor.Game
{
	[Serializable]
	public class DebugMenu
	{
		private const float BUTTON_START_X = 50.0f;
		private const float BUTTON_START_Y = 50.0f;
		private const float BUTTON_WIDTH = 200.0f;
		private const float BUTTON_HEIGHT = 100.0f;
		private const float BUTTON_SPAN = 10;

		/// <summary>
		/// メニュー名
		/// </summary>
		private string mName;

		private Vector2 mScrollPosition;
		private Rect mViewRect;
		private Rect mPositionRect;
		private Rect mLabelRect;

		private Item mChooseItem;

		public List<Item> MenuList;
		private List<Item> mList;

		private DebugMenu() :
			this("Unknown")
		{
		}

		public DebugMenu(string name)
		{
			this.mChooseItem = null;
			this.mName = name;
			this.mList = new List<Item> ();

			Add("Back", Item.Type.Back);
			Add("Span", Item.Type.Span);

			this.mScrollPosition = new Vector2 (0, 0);
			float view_width = 350;
			// Sized from the two built-in items: 2 × 110 + 50 = 270, where 110 is one button
			// height plus BUTTON_SPAN. Menu items added later grow it in Add.
			float view_height = this.mList.Count * 110.0f + 50.0f;
			this.mViewRect = new Rect (0, 0, view_width, view_height);
			// The visible area starts BUTTON_HEIGHT down, ends 50 short of the base screen height,
			// and is 30 wider than the content.
			this.mPositionRect = new Rect (50, BUTTON_HEIGHT, view_width + 30, SystemManager.BaseScreenSize.y - BUTTON_HEIGHT - 50);
			this.mLabelRect = new Rect (50, 20, 150, 50);

		}

		/// <summary>
		/// sceneParams is ignored. Each entry adds 110 to the content height, so the first added
		/// entry makes three items and a height of 380.
		/// </summary>
		protected void Add(string title, string scene, string[] sceneParams)
		{
			// 未使用パラメータ排除
			Item add = new Item (title, scene);
			this.mList.Add (add);
			this.mViewRect.height = this.mList.Count * 110.0f + 50.0f;
		}

		/// <summary>
		/// Does not resize the view; only the constructor calls it, and the constructor computes
		/// the height after both calls.
		/// </summary>
		private void Add(string title, Item.Type itemType)
		{
			Item add = new Item (title, null, itemType);
			this.mList.Add (add);
		}

		public string GetNextSceneName()
		{
			if (this.mChooseItem == null) { return null; }
			return this.mChooseItem.Scene;
		}


		public virtual void Update()
		{
		}
		public virtual bool OnGUI()
		{
			// メニューの名前を表示
			ScaleGUI.Label (this.mLabelRect, this.mName);

			float scroll_speed = 5.0f;
			// UP and DOWN sit just right of the scroll area. While held, each moves the offset by
			// 5 per frame, clamped between 0 and the content height minus the visible height.
			if (ScaleGUI.RepeatButton(new Rect (this.mPositionRect.x + this.mPositionRect.width + BUTTON_SPAN, this.mPositionRect.y, BUTTON_HEIGHT, BUTTON_HEIGHT), "UP"))
			{
				this.mScrollPosition.y -= scroll_speed;
				if (0.0f > this.mScrollPosition.y)
				{
					this.mScrollPosition.y = 0.0f;
				}
			}
			if (ScaleGUI.RepeatButton(new Rect (this.mPositionRect.x + this.mPositionRect.width + BUTTON_SPAN, this.mPositionRect.y + this.mPositionRect.height - BUTTON_HEIGHT, BUTTON_HEIGHT, BUTTON_HEIGHT), "DOWN"))
			{
				this.mScrollPosition.y += scroll_speed;
				if (this.mViewRect.height - this.mPositionRect.height < this.mScrollPosition.y)
				{
					this.mScrollPosition.y = this.mViewRect.height - this.mPositionRect.height;
				}
			}


			this.mScrollPosition = ScaleGUI.BeginScrollView (this.mPositionRect, this.mScrollPosition, this.mViewRect);
			float x = BUTTON_START_X;
			float y = BUTTON_START_Y;
			float width = BUTTON_WIDTH;
			float height = BUTTON_HEIGHT;

			// Layout starts at (50, 50): Back is drawn at y 50, the spacer moves y from 160 to
			// 180, and entries land at 180, 290 and so on.
			foreach (Item item in this.mList)
			{
								
				switch (item.ItemType)
				{
				case Item.Type.Span:
					y += 20;
					break;
				case Item.Type.Back:
					//戻る
					if (ScaleGUI.Button(new Rect(x, y, width, height), item.Name))
					{
						// Ending the scroll view before returning keeps BeginScrollView and
						// EndScrollView paired.
						ScaleGUI.EndScrollView ();
						return true;
					}
					y += height + BUTTON_SPAN;
					break;
				default:
					if (ScaleGUI.Button(new Rect(x, y, width, height), item.Name))
					{
						this.mChooseItem = item;
						ScaleGUI.EndScrollView ();
						return true;
					}
					y += height + BUTTON_SPAN;
					break;
				}
			}
			ScaleGUI.EndScrollView ();

			return false;
		}
		/// <summary>
		/// An item's kind decides how it is drawn: Span only adds 20 to y, Back closes the menu
		/// without choosing, and Menu records itself as the choice.
		/// </summary>
		public class Item
		{
			public enum Type
			{
				Menu,
				Back,
				Span,
			}

			public Item(string name, string scene, Item.Type itemType)
			{
				this.Name = name;
				this.Scene = scene;
				this.ItemType = itemType;
			}

			public Item(string name, string scene) :
					this(name, scene, Item.Type.Menu)
			{
			}

			public Item(string name, Item.Type type) :
				this(name, null, type)
			{
			}

			public Type ItemType { get; private set; }
			public string Name { get; private set; }
			public string Scene { get; private set; }

		}
	}
}
