/*
 * Parses the monster master table from a binary buffer into an array of records. Create reads a
 * two-Int32 header holding a format id and a record count, and returns null when the format id
 * differs from the enum's value. Otherwise it reads each record's fields in declaration order from
 * one advancing cursor. Field widths vary between one, two and four bytes, and two fields are
 * fixed-size byte arrays that the constructor allocates and Create fills in place.
 */
using LanbeTix;

namespace ExcelDataStructure
{
	public class stMonsterList
	{
		public uint m_id;
		public ushort m_no;
		/// <summary>
		/// Sixteen raw bytes stored as read; no text decoding happens here.
		/// </summary>
		public byte[] m_name_msg_id;
		public byte m_element_no;
		public byte m_race_no;
		public byte m_rarity;
		public byte m_grow_up_type_no;
		public byte m_hit_effect_no;
		public byte[] m_size;
		public byte m_cost;
		public byte m_init_Lv;
		public byte m_max_Lv;
		public ushort m_Lv1_HP;
		public ushort m_LvMax_HP;
		public ushort m_Lv1_Atk;
		public ushort m_LvMax_Atk;
		public ushort m_evolve_exp;
		public ushort m_sell_price;
		public uint m_ans_skil_id;
		public uint m_special_skil_id;
		public ushort m_ability_cost_capacity;
		public byte m_max_slot_num;
		public byte m_slot_Lv1;
		public uint m_slot1_ability_id;
		public byte m_slot_Lv2;
		public uint m_slot2_ability_id;
		public byte m_slot_Lv3;
		public uint m_slot3_ability_id;
		public ushort m_evolve_price;
		public uint m_evolve_item01_id;
		public byte m_evolve_item01_num;
		public uint m_evolve_item02_id;
		public byte m_evolve_item02_num;
		public uint m_evolve_item03_id;
		public byte m_evolve_item03_num;
		public uint m_evolve_item04_id;
		public byte m_evolve_item04_num;
		public uint m_evolve_item05_id;
		public byte m_evolve_item05_num;
		public uint m_pre_evolve_id;
		public uint m_ahead_evolve_id;
		public short m_book_sort_no;
		public byte m_is_show_flg;
		// Methods
		public stMonsterList ()
		{
			// Create writes into these arrays by index, so their lengths must stay 16 and 2 to
			// match the loops that fill them.
			this.m_name_msg_id = new byte[16];
			this.m_size = new byte[2];
		}
		
		public static stMonsterList[] Create (byte[] data)
		{
			stMonsterList[] result;
			int index = 0;
			ExcelDataHeader hedaer;
			hedaer.format_id = Utility.GetValueInt32 (data, ref index);
			hedaer.data_num = Utility.GetValueInt32 (data, ref index);
			// On a format mismatch the method returns before reading any record, so callers must
			// check for null.
			if (hedaer.format_id != (int)enMonsterList.stMonsterList_FORMAT) {
				return null;
			}
			
			// No padding is skipped between fields, so a record takes 108 bytes and record i
			// begins at byte 8 + 108 * i; for i = 2 that is 8 + 216 = 224.
			stMonsterList[] tables = new stMonsterList[hedaer.data_num];
			int i = 0;
			while (i < hedaer.data_num) {
				tables [i] = new stMonsterList ();
				stMonsterList item = tables [i];
				item.m_id = Utility.GetValueUInt32 (data, ref index);
				item.m_no = Utility.GetValueUInt16 (data, ref index);
				int j = 0;
				// Sixteen single-byte reads move the cursor on by 16 before the element number is
				// read.
				while (j < 16) {
					item.m_name_msg_id [j] = Utility.GetValueByte (data, ref index);
					j++;
				}
				item.m_element_no = Utility.GetValueByte (data, ref index);
				item.m_race_no = Utility.GetValueByte (data, ref index);
				item.m_rarity = Utility.GetValueByte (data, ref index);
				item.m_grow_up_type_no = Utility.GetValueByte (data, ref index);
				item.m_hit_effect_no = Utility.GetValueByte (data, ref index);
				int k = 0;
				while (k < 2) {
					item.m_size [k] = Utility.GetValueByte (data, ref index);
					k++;
				}
				item.m_cost = Utility.GetValueByte (data, ref index);
				item.m_init_Lv = Utility.GetValueByte (data, ref index);
				item.m_max_Lv = Utility.GetValueByte (data, ref index);
				// The level-1 and maximum-level values are stored as separate unsigned 16-bit
				// pairs, and no interpolation between them happens here.
				item.m_Lv1_HP = Utility.GetValueUInt16 (data, ref index);
				item.m_LvMax_HP = Utility.GetValueUInt16 (data, ref index);
				item.m_Lv1_Atk = Utility.GetValueUInt16 (data, ref index);
				item.m_LvMax_Atk = Utility.GetValueUInt16 (data, ref index);
				item.m_evolve_exp = Utility.GetValueUInt16 (data, ref index);
				item.m_sell_price = Utility.GetValueUInt16 (data, ref index);
				item.m_ans_skil_id = Utility.GetValueUInt32 (data, ref index);
				item.m_special_skil_id = Utility.GetValueUInt32 (data, ref index);
				item.m_ability_cost_capacity = Utility.GetValueUInt16 (data, ref index);
				item.m_max_slot_num = Utility.GetValueByte (data, ref index);
				// Each of the three slots is a one-byte level followed by a four-byte ability id,
				// 5 bytes per slot.
				item.m_slot_Lv1 = Utility.GetValueByte (data, ref index);
				item.m_slot1_ability_id = Utility.GetValueUInt32 (data, ref index);
				item.m_slot_Lv2 = Utility.GetValueByte (data, ref index);
				item.m_slot2_ability_id = Utility.GetValueUInt32 (data, ref index);
				item.m_slot_Lv3 = Utility.GetValueByte (data, ref index);
				item.m_slot3_ability_id = Utility.GetValueUInt32 (data, ref index);
				item.m_evolve_price = Utility.GetValueUInt16 (data, ref index);
				// Five item id and count pairs follow, at 5 bytes each and 25 bytes in all.
				item.m_evolve_item01_id = Utility.GetValueUInt32 (data, ref index);
				item.m_evolve_item01_num = Utility.GetValueByte (data, ref index);
				item.m_evolve_item02_id = Utility.GetValueUInt32 (data, ref index);
				item.m_evolve_item02_num = Utility.GetValueByte (data, ref index);
				item.m_evolve_item03_id = Utility.GetValueUInt32 (data, ref index);
				item.m_evolve_item03_num = Utility.GetValueByte (data, ref index);
				item.m_evolve_item04_id = Utility.GetValueUInt32 (data, ref index);
				item.m_evolve_item04_num = Utility.GetValueByte (data, ref index);
				item.m_evolve_item05_id = Utility.GetValueUInt32 (data, ref index);
				item.m_evolve_item05_num = Utility.GetValueByte (data, ref index);
				item.m_pre_evolve_id = Utility.GetValueUInt32 (data, ref index);
				item.m_ahead_evolve_id = Utility.GetValueUInt32 (data, ref index);
				// This sort number is the only signed 16-bit field in the record.
				item.m_book_sort_no = Utility.GetValueInt16 (data, ref index);
				item.m_is_show_flg = Utility.GetValueByte (data, ref index);
				i++;
			}
			result = tables;
			return result;
		}
	}
}
