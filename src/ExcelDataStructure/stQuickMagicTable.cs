/*
 * Parses a binary table of 16-byte records, each two unsigned 16-bit ids followed by six signed
 * 16-bit values, after an 8-byte header holding a format id and a record count; a mismatched
 * format id returns null.
 */
using LanbeTix;

namespace ExcelDataStructure
{
	public class stQuickMagicTable
	{
		public ushort m_id;
		public ushort m_comment_id;
		public short m_work;
		public short m_param_1;
		public short m_param_2;
		public short m_param_3;
		public short m_param_4;
		public short m_param_5;
		// Methods
		public stQuickMagicTable ()
		{
		}
		
		public static stQuickMagicTable[] Create (byte[] data)
		{
			stQuickMagicTable[] result;
			int index = 0;
			ExcelDataHeader hedaer;
			hedaer.format_id = Utility.GetValueInt32 (data, ref index);
			hedaer.data_num = Utility.GetValueInt32 (data, ref index);
			if (hedaer.format_id != (int)enQuickMagicTable.stQuickMagicTable_FORMAT) {
				return null;
			}
			
			// A zero count returns an empty array, not null.
			stQuickMagicTable[] tables = new stQuickMagicTable[hedaer.data_num];
			int i = 0;
			while (i < hedaer.data_num) {
				tables [i] = new stQuickMagicTable ();
				stQuickMagicTable item = tables [i];
				// Reads advance one shared cursor, so record i starts at byte 8 + 16 * i; two
				// records need 40 bytes in total.
				item.m_id = Utility.GetValueUInt16 (data, ref index);
				item.m_comment_id = Utility.GetValueUInt16 (data, ref index);
				item.m_work = Utility.GetValueInt16 (data, ref index);
				item.m_param_1 = Utility.GetValueInt16 (data, ref index);
				item.m_param_2 = Utility.GetValueInt16 (data, ref index);
				item.m_param_3 = Utility.GetValueInt16 (data, ref index);
				item.m_param_4 = Utility.GetValueInt16 (data, ref index);
				item.m_param_5 = Utility.GetValueInt16 (data, ref index);
				i++;
			}
			result = tables;
			return result;
		}
	}
}
