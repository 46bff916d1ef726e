/*
 * Parses a binary table of signed 16-bit display offsets into an array of records. Create reads an
 * 8-byte header of two Int32 values, a format id and a record count. It then reads each record's
 * 22 Int16 fields in declaration order through one shared cursor. A format id that does not match
 * the enum's expected value gives null instead of an array.
 */
using LanbeTix;

namespace ExcelDataStructure
{
	public class stMonstDispOffset
	{
		public short m_detail_x;
		public short m_detail_y;
		public short m_detail_z;
		public short m_detail_rx;
		public short m_detail_ry;
		public short m_detail_rz;
		public short m_talk_x;
		public short m_talk_y;
		public short m_talk_z;
		public short m_talk_rx;
		public short m_talk_ry;
		public short m_talk_rz;
		public short m_summon_x;
		public short m_summon_y;
		public short m_summon_z;
		public short m_summon_rx;
		public short m_summon_ry;
		public short m_summon_rz;
		public short m_cm_time;
		public short m_cm_x;
		public short m_cm_y;
		public short m_cm_z;
		// Methods
		public stMonstDispOffset ()
		{
		}
		
		/// <summary>
		/// Record i starts at byte 8 + 44 * i, because each record is 22 two-byte values; three
		/// records need 8 + 132 = 140 bytes.
		/// </summary>
		public static stMonstDispOffset[] Create (byte[] data)
		{
			stMonstDispOffset[] result;
			int index = 0;
			ExcelDataHeader hedaer;
			hedaer.format_id = Utility.GetValueInt32 (data, ref index);
			hedaer.data_num = Utility.GetValueInt32 (data, ref index);
			if (hedaer.format_id != (int)enMonstDispOffset.stMonstDispOffset_FORMAT) {
				return null;
			}
			
			// A count of 0 gives an empty array, and a negative count makes this allocation throw.
			stMonstDispOffset[] tables = new stMonstDispOffset[hedaer.data_num];
			int i = 0;
			while (i < hedaer.data_num) {
				tables [i] = new stMonstDispOffset ();
				stMonstDispOffset item = tables [i];
				// Each call reads at index and moves it forward by ref, so the order of these
				// reads is the byte layout; reordering them shifts every later field.
				item.m_detail_x = Utility.GetValueInt16 (data, ref index);
				item.m_detail_y = Utility.GetValueInt16 (data, ref index);
				item.m_detail_z = Utility.GetValueInt16 (data, ref index);
				item.m_detail_rx = Utility.GetValueInt16 (data, ref index);
				item.m_detail_ry = Utility.GetValueInt16 (data, ref index);
				item.m_detail_rz = Utility.GetValueInt16 (data, ref index);
				item.m_talk_x = Utility.GetValueInt16 (data, ref index);
				item.m_talk_y = Utility.GetValueInt16 (data, ref index);
				item.m_talk_z = Utility.GetValueInt16 (data, ref index);
				item.m_talk_rx = Utility.GetValueInt16 (data, ref index);
				item.m_talk_ry = Utility.GetValueInt16 (data, ref index);
				item.m_talk_rz = Utility.GetValueInt16 (data, ref index);
				item.m_summon_x = Utility.GetValueInt16 (data, ref index);
				item.m_summon_y = Utility.GetValueInt16 (data, ref index);
				item.m_summon_z = Utility.GetValueInt16 (data, ref index);
				item.m_summon_rx = Utility.GetValueInt16 (data, ref index);
				item.m_summon_ry = Utility.GetValueInt16 (data, ref index);
				item.m_summon_rz = Utility.GetValueInt16 (data, ref index);
				item.m_cm_time = Utility.GetValueInt16 (data, ref index);
				item.m_cm_x = Utility.GetValueInt16 (data, ref index);
				item.m_cm_y = Utility.GetValueInt16 (data, ref index);
				item.m_cm_z = Utility.GetValueInt16 (data, ref index);
				i++;
			}
			result = tables;
			return result;
		}
	}
}
