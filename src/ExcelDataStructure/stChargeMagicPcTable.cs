/*
 * Turns a binary table blob into an array of charge-magic timing records. It checks the header's
 * format ID, returning null on mismatch, and allocates as many records as the header count. It
 * then fills ten 16-bit fields per record in order: unsigned ID and comment ID, then signed
 * timing, correction, work ID and five parameters.
 */
using System;
using UnityEngine;
using LanbeTix;

//チャージ魔法タイミング情報の設定テーブル.
namespace ExcelDataStructure
{
    public class stChargeMagicPcTable
    {
        /// <summary>
        /// Unsigned like stChargeMagicEnTable's IDs, read with GetValueUInt16.
        /// </summary>
        public System.UInt16 m_id;
        public System.UInt16 m_comment_id;
        public System.Int16 m_timing;
        public System.Int16 m_correct;
        public System.Int16 m_work;
        public System.Int16 m_param_1;
        public System.Int16 m_param_2;
        public System.Int16 m_param_3;
        public System.Int16 m_param_4;
        public System.Int16 m_param_5;

        static public stChargeMagicPcTable[] Create(byte[] data)
        {
            // One read position shared by all reads below; each field is taken right after the
            // previous one.
            int rdptr = 0;
            ExcelDataHeader hdr;
            //フォーマットID.
            hdr.format_id = Utility.GetValueInt32(data, ref rdptr);
            //データ数.
            hdr.data_num = Utility.GetValueInt32(data, ref rdptr);
            // A blob from another table yields null, not an exception.
            if (hdr.format_id != (int)enChargeMagicPcTable.stChargeMagicPcTable_FORMAT) { return null; }
            // Zero records gives an empty array; a negative count throws OverflowException.
            stChargeMagicPcTable[] excel_data = new stChargeMagicPcTable[hdr.data_num];
            for (int i = 0; i < hdr.data_num; ++i)
            {
                excel_data[i] = new stChargeMagicPcTable();

                var p = excel_data[i]; //以降、短縮して表記するためポインタ代わりの変数に代入.
                //ID.
                p.m_id = Utility.GetValueUInt16(data, ref rdptr);
                //コメントへのID.
                p.m_comment_id = Utility.GetValueUInt16(data, ref rdptr);
                //タイミング.
                p.m_timing = Utility.GetValueInt16(data, ref rdptr);
                //補正.
                p.m_correct = Utility.GetValueInt16(data, ref rdptr);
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
