/*
 * Turns a binary table blob into an array of character display offsets. After a format ID and
 * count header, it returns null when the format ID does not match, and otherwise reads six signed
 * 16-bit values per record in field order from one shared read position. Records have no ID field,
 * so a record's index in the returned array is its only key.
 */
using System;
using UnityEngine;
using LanbeTix;

//キャラの表示座標.
namespace ExcelDataStructure
{
    public class stCharaDispOffset
    {
        public System.Int16 m_talk_x;
        public System.Int16 m_talk_y;
        public System.Int16 m_talk_z;
        public System.Int16 m_talk_rx;
        public System.Int16 m_talk_ry;
        public System.Int16 m_talk_rz;

        static public stCharaDispOffset[] Create(byte[] data)
        {
            // Read position shared by every Utility call through ref; each read picks up where the
            // last one ended.
            int rdptr = 0;
            ExcelDataHeader hdr;
            //フォーマットID.
            hdr.format_id = Utility.GetValueInt32(data, ref rdptr);
            //データ数.
            hdr.data_num = Utility.GetValueInt32(data, ref rdptr);
            // A wrong format ID returns null before allocation, so callers must check for null
            // rather than for an empty array.
            if (hdr.format_id != (int)enCharaDispOffset.stCharaDispOffset_FORMAT) { return null; }
            // A count of zero returns an empty array, and a negative count throws
            // OverflowException here.
            stCharaDispOffset[] excel_data = new stCharaDispOffset[hdr.data_num];
            for (int i = 0; i < hdr.data_num; ++i)
            {
                excel_data[i] = new stCharaDispOffset();

                var p = excel_data[i]; //以降、短縮して表記するためポインタ代わりの変数に代入.
                //トーク表示時のオフセット指定Ｘ.
                p.m_talk_x = Utility.GetValueInt16(data, ref rdptr);
                //トーク表示時のオフセット指定Ｙ.
                p.m_talk_y = Utility.GetValueInt16(data, ref rdptr);
                //トーク表示時のオフセット指定Ｚ.
                p.m_talk_z = Utility.GetValueInt16(data, ref rdptr);
                //トーク表示時のオフセット指定スケールX.
                p.m_talk_rx = Utility.GetValueInt16(data, ref rdptr);
                //トーク表示時のオフセット指定スケールY.
                p.m_talk_ry = Utility.GetValueInt16(data, ref rdptr);
                //トーク表示時のオフセット指定スケールZ.
                p.m_talk_rz = Utility.GetValueInt16(data, ref rdptr);
            }

            return excel_data;
        }
    }
}
