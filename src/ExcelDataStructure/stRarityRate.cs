/*
 * Parses a table of records that each hold three unsigned 32-bit values, after a header of format
 * id and count; a mismatched format id returns null.
 */
using LanbeTix;

namespace ExcelDataStructure
{
	public class stRarityRate
	{
		public uint m_rare_coin_rate;
		public uint m_rare_exp_rate;
		public uint m_rare_coin;
		// Methods
		public stRarityRate ()
		{
		}
		
		public static stRarityRate[] Create (byte[] data)
		{
			stRarityRate[] result;
			int index = 0;
			ExcelDataHeader hedaer;
			hedaer.format_id = Utility.GetValueInt32 (data, ref index);
			hedaer.data_num = Utility.GetValueInt32 (data, ref index);
			if (hedaer.format_id != (int)enRarityRate.stRarityRate_FORMAT) {
				return null;
			}
			
			stRarityRate[] tables = new stRarityRate[hedaer.data_num];
			int i = 0;
			while (i < hedaer.data_num) {
				tables [i] = new stRarityRate ();
				stRarityRate item = tables [i];
				// Each record takes 12 bytes, so record i starts at byte 8 + 12 * i, and five
				// records end at byte 68.
				item.m_rare_coin_rate = Utility.GetValueUInt32 (data, ref index);
				item.m_rare_exp_rate = Utility.GetValueUInt32 (data, ref index);
				item.m_rare_coin = Utility.GetValueUInt32 (data, ref index);
				i++;
			}
			result = tables;
			return result;
		}
	}
}
