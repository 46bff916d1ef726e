/*
 * Reward grid behind the first result popup, with ten character icons and ten item icons. Each
 * icon is added as a child named with a two-digit index, such as "ch_03" or "item_07". Every
 * setter ignores an index outside 0 to 9. Item setters also record type, id and count in a
 * parallel reward array. CalcCollapse later reads that array to merge slots holding the same item
 * and rewrites the grid with one slot per distinct item. Characters are not tracked in that array
 * and are never merged.
 */
using System;
using System.Collections.Generic;
using LandeLor.Game;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiResultResPop00 : clQGuiBase
	{
		/// <summary>
		/// Used as a dictionary key in CalcCollapse; default struct equality compares both id and
		/// type, so items that differ in either stay separate.
		/// </summary>
		struct stItemId
		{
			public int id;
			public int type;
		};

		/// <summary>
		/// Records what each item slot shows; a num of zero marks a slot that CalcCollapse ignores.
		/// </summary>
		struct stReward
		{
			public stItemId item;
			public int num;
		};

		private const int CHARA_NUM = 10;
		private const int ITEM_NUM = 10;
		private clQGuiCharacter[] m_Chara;
		private clQGuiItem[] m_Item;
		/// <summary>
		/// Indexed in step with m_Item, slot for slot.
		/// </summary>
		private stReward[] m_Rewards = new stReward[ ITEM_NUM ];

		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.clQGuiResultResPop00"/> class.
		/// </summary>
		public clQGuiResultResPop00( ) : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo fileInfo;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_sw_respop_00_layout";
			fileInfo.pack_list.Add("result_pack");
			bundle_file_info_list.Add( fileInfo );

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add("common_00_pack");
			bundle_file_info_list.Add( fileInfo );

			m_Chara = new clQGuiCharacter[ CHARA_NUM ];
			for ( int i = 0; i < CHARA_NUM; i++ )
			{
				m_Chara[i] = new clQGuiCharacter();
				// D2 pads the index to two digits, so slot 3 becomes "ch_03", the same name
				// SetCharaEnable builds later.
				AddChild( "ch_" + i.ToString("D2"), m_Chara[i] );
			}
			m_Item = new clQGuiItem[ ITEM_NUM ];
			for ( int i = 0; i < ITEM_NUM; i++ )
			{
				m_Item[i] = new clQGuiItem();
				AddChild( "item_" + i.ToString("D2"), m_Item[i] );
				m_Rewards[i].num = 0;
			}
		}


		/// <summary>
		/// Initializes the child.
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Hides the checkbox, favorite mark, rarity and status overlays on all ten character
			// icons before any setter runs.
			for( int i = 0; i < CHARA_NUM; i++ )
			{
				m_Chara[i].SetDispCheckbox(false);
				m_Chara[i].SetDispFavorite(false);
				m_Chara[i].HideRarity();
				m_Chara[i].HideStatus();
			}
		}

		protected override void DoUpdate()
		{
			base.DoUpdate();
		}

		public void SetItemTextureById( int index, int itemType, int itemId )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			
			// Recording type and id here is what lets CalcCollapse see the item; the icon alone is
			// not read back.
			m_Item[index].SetItemById( itemType, itemId );
			m_Rewards[index].item.type = itemType;
			m_Rewards[index].item.id = itemId;
		}

		[Obsolete("Use SetItemTextureById", true)]
		public void SetItemTexture( int index, LanbeTix.Gfx.TexUVList uvlist, LanbeTix.Gfx.TexUVData uvdata )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			
			m_Item[index].SetItemTexture( uvlist, uvdata );
		}

		/// <summary>
		/// アイテム数のセット.
		/// </summary>
		/// <param name="num">Number.</param>
		public void SetItemNum( int index, int num )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			m_Item[index].SetItemNum( num );
			// The count stored here decides whether the slot takes part in CalcCollapse.
			m_Rewards[index].num = num;
		}

		/// <summary>
		/// 属性の設定
		/// </summary>
		public void SetCharaElement( int index, BelratorGlobal.emElement element )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			m_Chara[index].SetCharaElement( element );
		}

		/// <summary>
		/// キャラのビューを更新 ID指定.
		/// </summary>
		/// <param name="monsterId">Monster identifier.</param>
		public void SetCharaTextureById(int index, int monsterId )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			m_Chara[index].SetCharacter( monsterId );
		}

		/// <summary>
		/// キャラの設定(UV直接指定).
		/// </summary>
		/// <param name="uvlist">Uvlist.</param>
		/// <param name="uvdata">Uvdata.</param>
		public void SetCharaTexture(int index, TexUVList uvlist, TexUVData uvdata )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			m_Chara[index].SetCharaTexture( uvlist, uvdata );
		}

		public void SetCharaFrameType(int index, int type )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			m_Chara[index].SetCharaFrame( type );
		}

		public void SetItemEnable( int index, bool is_enable )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			m_Item[index].SetEnable( is_enable );
		}


		public void SetCharaEnable( int index, bool is_enable )
		{
			if ( index >= ITEM_NUM || index < 0 )
			{
				return ;
			}
			// Toggles the node found by name in this layout rather than calling the character
			// object, using the same "ch_NN" name given in Awake.
			var node = layout.Root.FindViewById( ( "ch_" + index.ToString( "D2" ) ) );
			node.enabled = is_enable;
			
		}

		/// <summary>
		/// 報酬をアイテムIDごとに圧縮して表示する.
		/// </summary>
		public void CalcCollapse()
		{
			// Example: slots 0 and 1 hold type 1, id 5 with counts 2 and 3, and slot 2 holds type
			// 2, id 7 with count 1, with the rest at zero. The map ends up with (1,5) totalling 5
			// and (2,7) totalling 1.
			var itemMap = new System.Collections.Generic.Dictionary<stItemId, int>();
			foreach( var reward in m_Rewards )
			{
				// Slots with a count of zero are skipped even if an item id was set, so an item
				// needs SetItemNum to survive the collapse.
				if ( reward.num == 0 )
				{
					continue;
				}
				if ( itemMap.ContainsKey( reward.item ) )
				{
					itemMap[ reward.item ] += reward.num;
				}
				else
				{
					itemMap.Add( reward.item, reward.num );
				}
			}

			//計算後の報酬の設定.
			int count = 0;
			foreach( var eachReward in itemMap )
			{
				stItemId itemId = eachReward.Key;
				// These setters also rewrite m_Rewards, so afterwards the array begins with the
				// merged entries. In the example, slot 0 shows five of (1,5) and slot 1 shows one
				// of (2,7).
				SetItemTextureById( count, itemId.type, eachReward.Key.id );
				SetItemNum( count, eachReward.Value );
				SetItemEnable( count, true );
				count++;
			}
			// Slots after the merged entries are disabled and their counts cleared, so the
			// same totals come back on the next collapse.
			for( ; count < ITEM_NUM; count++ )
			{
				SetItemEnable( count, false );
				m_Rewards[count].num = 0;
			}
		}
	}

}
