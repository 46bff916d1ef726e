/*
 * Parses a table of records that each hold three unsigned 16-bit values, after a header of format
 * id and count; a mismatched format id returns null.
 */
using LanbeTix;

namespace ExcelDataStructure
{
	public class stgrowupList
	{
		public ushort m_rate_1;
		public ushort m_rate_2;
		public ushort m_rate_3;
		// Methods
		public stgrowupList ()
		{
		}
		
		public static stgrowupList[] Create (byte[] data)
		{
			stgrowupList[] result;
			int index = 0;
			ExcelDataHeader hedaer;
			hedaer.format_id = Utility.GetValueInt32 (data, ref index);
			hedaer.data_num = Utility.GetValueInt32 (data, ref index);
			if (hedaer.format_id != (int)engrowupList.stgrowupList_FORMAT) {
				return null;
			}
			
			stgrowupList[] tables = new stgrowupList[hedaer.data_num];
			int i = 0;
			while (i < hedaer.data_num) {
				tables [i] = new stgrowupList ();
				stgrowupList item = tables [i];
				// Records are 6 bytes apart, so record 4 starts at 8 + 6 * 4 = 32, and each value
				// keeps its raw range of 0 to 65535.
				item.m_rate_1 = Utility.GetValueUInt16 (data, ref index);
				item.m_rate_2 = Utility.GetValueUInt16 (data, ref index);
				item.m_rate_3 = Utility.GetValueUInt16 (data, ref index);
				i++;
			}
			result = tables;
			return result;
		}
	}
}
