/*
 * Turns a binary table blob into an array of ability records. It reads a header made of a 32-bit
 * format ID and a 32-bit record count, and returns null when the format ID is not the ability
 * format. Otherwise it reads eight signed 16-bit values per record, in declaration order, from one
 * read position that carries across the whole blob.
 */
using System;
using UnityEngine;
using LanbeTix;

//能力.
namespace ExcelDataStructure
{
    /// <summary>
    /// One row of the ability table; every field is a signed 16-bit value filled by Create.
    /// </summary>
    public class stAbility
    {
        public System.Int16 m_id;
        public System.Int16 m_comment_id;
        public System.Int16 m_work;
        public System.Int16 m_param_1;
        public System.Int16 m_param_2;
        public System.Int16 m_param_3;
        public System.Int16 m_param_4;
        public System.Int16 m_param_5;

        static public stAbility[] Create(byte[] data)
        {
            // Byte position in data, passed by ref to every Utility read so each read continues
            // where the previous one stopped.
            int rdptr = 0;
            ExcelDataHeader hdr;
            //フォーマットID.
            hdr.format_id = Utility.GetValueInt32(data, ref rdptr);
            //データ数.
            hdr.data_num = Utility.GetValueInt32(data, ref rdptr);
            // The format check runs before any record is allocated, so a mismatch gives the caller
            // null, never a partial array.
            if (hdr.format_id != (int)enAbility.stAbility_FORMAT) { return null; }
            // data_num sizes the array directly: zero yields an empty array, and a negative count
            // makes the array creation throw OverflowException.
            stAbility[] excel_data = new stAbility[hdr.data_num];
            for (int i = 0; i < hdr.data_num; ++i)
            {
                excel_data[i] = new stAbility();

                var p = excel_data[i]; //以降、短縮して表記するためポインタ代わりの変数に代入.
                //ID.
                p.m_id = Utility.GetValueInt16(data, ref rdptr);
                //コメントへのID.
                p.m_comment_id = Utility.GetValueInt16(data, ref rdptr);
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
