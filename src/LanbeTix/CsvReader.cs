/*
 * Decodes bytes with one static encoding setting and parses the text into an ArrayList of rows,
 * each an ArrayList of string cells. Cells split on commas and rows on '\n'; quoted cells may hold
 * commas, newlines and doubled quotes. LoadCsv reads a TextAsset through Resources.Load and sends
 * its bytes down the same path.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;

namespace LanbeTix {
namespace CSV {
	public class CsvReader {
		public enum EncodeType {
			SJIS = 0,
			EUC,
			UNICODE,
			UTF8,
			ASCII,
		}
		
		/// <summary>
		/// Shared by every caller and read at decode time, so set it before loading.
		/// </summary>
		private static EncodeType mEncodeType = EncodeType.ASCII;
		
		public static EncodeType encodeType {
			get {
				return mEncodeType;
			}
			set {
				mEncodeType = value;
			}
		}
		
		public static ArrayList LoadCsv(string path) {
	
			TextAsset Textfile = ( TextAsset ) Resources.Load(path);
	
			return LoadCsvFromBytes(Textfile.bytes);
		}
		public static ArrayList LoadCsvFromBytes(byte[] bytes) {
	
			
			if(bytes == null) {
				return null;
			}
			
			string csvText= null;
			
			switch(mEncodeType) {
			case EncodeType.SJIS:
				csvText = Encoding.GetEncoding(932).GetString(bytes);break;
			case EncodeType.EUC:
				csvText = Encoding.GetEncoding("euc-jp").GetString(bytes);break;
			case EncodeType.UNICODE:
				csvText = Encoding.Unicode.GetString(bytes);break;
			case EncodeType.UTF8:
				csvText = Encoding.UTF8.GetString(bytes);break;
			case EncodeType.ASCII:
				csvText = Encoding.ASCII.GetString(bytes);break;
			}
			
			ArrayList ret = CsvToArrayList(csvText);
			
			return ret;
		}
	
		/// <summary>
		/// 文字列をCSV形式と捉えてArrayListに格納して返します
		/// </summary>
		public static ArrayList CsvToArrayList(string csvText) {
	
			// Only leading and trailing CR/LF are removed; empty text then still yields one row
			// holding one empty cell, and a trailing comma adds an empty last cell.
			csvText = csvText.Trim(new char[] {'\r', '\n'});
			
			ArrayList CsvArrayList =new ArrayList();   //CSVデータを格納するArrayList
			ArrayList LineList =new ArrayList();   //1行分のデータを格納するArrayList
	
			int maxTextIndex = csvText.Length;  //string  csvText の最大のインデックスを取得
			
			//一つのメモ（セル）を1文字ずつ解析する
			int tf_i=0;     // tf_i :ループ用のインデックスの変数
			int s_i=0 ;     // s_i  :　splitの番号を管理するインデックス
			string value="";  // セルの文字列
	
			while(true) {
	
				// 先頭のスペースをスキップ
				for(;tf_i<maxTextIndex && 
				    (csvText[tf_i]==' ' || csvText[tf_i]=='\t'); tf_i++) {
				}


				// Leading blanks were skipped above, so a cell is quoted only if its first
				// non-blank char is a quote; text after the closing quote up to the next
				// separator, such as a '\r', is discarded.
				if(tf_i<maxTextIndex && csvText[tf_i]=='"') {
					//-------------------------------------------------------
					//1つ目の文字がダブルクオテーション「"」だったら
					s_i=tf_i;

					//次のダブルクオテーションの検索
					for(;;) {

						// A quote followed at once by another quote is an escaped pair and both
						// are stepped over; for "a""b",x the loop stops at the quote before the
						// comma and the cell becomes a"b.
						s_i = csvText.IndexOf('"', s_i+1 );
	
						if(s_i < 0) {
							Debug.Break();
							// Debug.Break pauses the editor's play mode before the throw.
							throw new FormatException("CSV text has a quoted cell with no closing quote.");
						}

						if( s_i+1 == maxTextIndex ||
						    csvText[s_i+1] != '"') {
							break;
						}
						s_i++;
					}

					//""で囲まれた文字列を抜き出し
					value = csvText.Substring(tf_i, s_i-tf_i +1  );
				
					//両端の""外して、""を"に
					value = value.Substring( 1, value.Length-2 ).Replace("\"\"", "\"");

					//次のsplit文字検索開始地点
					s_i++; //ダブルクオテーションの終点「"」の次から検索する
					
					//次のsplit文字の場所取得
					for(;      s_i<maxTextIndex && 
					               !(csvText[s_i]==','|| csvText[s_i]=='\n'); 
					    s_i++ ) {	
					}

				} else {

					//-------------------------------------------------------
					//1つ目の文字がダブルクオテーション処理ではない

					//次のsplit文字の場所取得
					for(s_i=tf_i;      s_i<maxTextIndex && 
					               !(csvText[s_i]==','|| csvText[s_i]=='\n'); 
					    s_i++ ) {	
					}
					
					//splitで囲まれた文字列を抜き出し
					value =  csvText.Substring(tf_i, s_i-tf_i );
	
					//最後のスペースを排除
					value =  value.TrimEnd(new char[0]);
				
				}
				
				// その1セル分の解析終わり
				LineList.Add(value);
				
				
				// 1行分の最終文字(^n)だったら、1行分の解析
				if(s_i>=maxTextIndex || csvText[s_i]=='\n') {
					
					LineList.TrimToSize();            // 余分な容量を削る
					CsvArrayList.Add(LineList);       // CsvArrayListに１行分のデータを格納
					LineList=new ArrayList(LineList.Count);  // LineListをまた新しく作る
	
					//最後の文字につきあたったので、ループ終わり
					if(s_i >= maxTextIndex ) {
						break;
					}
				}
				// Moves past the comma or newline; after a row break the next cell goes into the
				// fresh LineList.
				tf_i=s_i+1;
				
			}
			
			CsvArrayList.TrimToSize();
			return CsvArrayList;
		}
	}

}
}
