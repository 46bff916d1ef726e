/*
 * Turns a binary table blob into an array of charge-magic extension records. It reads a format ID
 * and a record count, returns null on a format mismatch, and then reads eight 16-bit values per
 * record. The first two values, ID and comment ID, are unsigned and read with the unsigned reader,
 * and the remaining six are signed.
 */
using System;
using UnityEngine;
using LanbeTix;

//チャージ魔法拡張情報の設定テーブル.
namespace ExcelDataStructure
{
    public class stChargeMagicEnTable
    {
        /// <summary>
        /// Unsigned, so IDs from 32768 up to 65535 stay positive, unlike the signed IDs in
        /// stAbility.
        /// </summary>
        public System.UInt16 m_id;
        public System.UInt16 m_comment_id;
        public System.Int16 m_work;
        public System.Int16 m_param_1;
        public System.Int16 m_param_2;
        public System.Int16 m_param_3;
        public System.Int16 m_param_4;
        public System.Int16 m_param_5;

        static public stChargeMagicEnTable[] Create(byte[] data)
        {
            // Read offset threaded by ref through every Utility call so the records are consumed
            // in sequence.
            int rdptr = 0;
            ExcelDataHeader hdr;
            //フォーマットID.
            hdr.format_id = Utility.GetValueInt32(data, ref rdptr);
            //データ数.
            hdr.data_num = Utility.GetValueInt32(data, ref rdptr);
            // Returns null when the blob belongs to another table, so no records are parsed.
            if (hdr.format_id != (int)enChargeMagicEnTable.stChargeMagicEnTable_FORMAT) { return null; }
            // Sized from the header count; zero gives an empty array and a negative count throws
            // OverflowException.
            stChargeMagicEnTable[] excel_data = new stChargeMagicEnTable[hdr.data_num];
            for (int i = 0; i < hdr.data_num; ++i)
            {
                excel_data[i] = new stChargeMagicEnTable();

                var p = excel_data[i]; //以降、短縮して表記するためポインタ代わりの変数に代入.
                //ID.
                p.m_id = Utility.GetValueUInt16(data, ref rdptr);
                //コメントへのID.
                p.m_comment_id = Utility.GetValueUInt16(data, ref rdptr);
                //処理ID.
                p.m_work = Utility.GetValueInt16(data, ref rdptr);
                //パラメータ１.
                p.m_param_1 = Utility.GetValueInt16(data, ref rdptr);
                //パラメータ２.
                p.m_param_2 = Utility.GetValueInt16(data, ref rdptr);
                //パラメータ３.
                p.m_param_3 = Utility.GetValueInt16(data, ref rdptr);
                //パラメータ４.
                p.m_param_4 = Utility.GetValueInt16(data, ref rdptr);
                //パラメータ５.
                p.m_param_5 = Utility.GetValueInt16(data, ref rdptr);
            }

            return excel_data;
        }
    }
}
