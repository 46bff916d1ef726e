/*
 * Static helpers for reading typed values from LitJson JsonData with a fallback for missing keys,
 * and for writing nested dictionaries and lists through a JsonWriter. The readers check
 * ContainsKey before indexing, then convert according to the stored type; string values go through
 * TryParse and give 0 when parsing fails. The writers recurse: WriteObject and WriteArray pass
 * each element to WriteValue, which calls WriteObject for dictionaries and itself for list items.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace LanbeTix
{
	public class JsonUtil
	{
		public JsonUtil()
		{
		}
		
		/// <summary>
		/// 配列情報の取得
		/// </summary>
		/// <param name="jdata"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static JsonData GetArray(JsonData jdata, string key)
		{
			// The key is checked first, as in GetObject.
			if(!jdata.ContainsKey(key)) return null;
			JsonData jsonArray = jdata[key];
			// A key holding a non-array value also gives null, the same as a missing key.
			if(jsonArray.IsArray)
			{
				return jsonArray;
			}
			return null;
		}
		/// <summary>
		/// 配列情報の取得
		/// </summary>
		/// <param name="jdata"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static JsonData GetArrayObject(JsonData jdata, string key, int index)
		{
			JsonData jsonArray = GetArray(jdata,key);
			if(jsonArray!=null)
			{
				// index is not checked against the array length.
				JsonData jsonObject = jsonArray[index];
				return jsonObject;
			}
			return null;
		}
		
		/// <summary>
		/// オブジェクトの取得
		/// </summary>
		/// <param name="jdata"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static JsonData GetObject(JsonData jdata, string key)
		{
			if(!jdata.ContainsKey(key)) return null;
			JsonData jsonElement = jdata[key];
			if(jsonElement.IsObject)
			{
				return jsonElement;
			}
			return null;
		}
				
		/// <summary>
		/// 文字列の取得(int to string)
		/// </summary>
		/// <param name="jdata"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetString(JsonData jdata, string key, string notExistValue)
		{
			// A present key whose value is not a string, int or long, such as a double or boolean,
			// gives null rather than notExistValue.
			if(!jdata.ContainsKey(key)){
				return notExistValue;
			}
			string ret = null;
			JsonData tmp = jdata[key];
			if(tmp.IsString){
				ret = (string)jdata[key];
			}else
			if(tmp.IsInt){
				ret = ((int)jdata[key]).ToString();
			}else
			if(tmp.IsLong){
				ret = ((long)jdata[key]).ToString();
			}else
			{
				
			}
			return ret;
		}
		/// <summary>
		/// Missing keys give string.Empty in this form.
		/// </summary>
		public static string GetString(JsonData jdata, string key) { return GetString(jdata, key, string.Empty); }
		
		/// <summary>
		/// シングルの取得(to float)
		/// </summary>
		/// <param name="jdata"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static float GetFloat(JsonData jdata, string key, float notExistValue)
		{
			if(!jdata.ContainsKey(key)){
				return notExistValue;
			}
			float ret = 0.0f;
			JsonData tmp = jdata[key];
			if(tmp.IsDouble){
				// Double, int, long and string values are read.
				ret = (float)(double)jdata[key];
			}else 
			if(tmp.IsInt){
				ret = (float)(int)jdata[key];
			}else
			if(tmp.IsLong){
				ret = (float)(long)jdata[key];
			}else
			if(tmp.IsString){
				// Parsing uses the current culture's number format; an unparsable string gives 0,
				// not notExistValue.
				string strValue = (string)jdata[key]; // lv 扱い
		 		if(!float.TryParse(strValue, out ret)){ ret = 0.0f;}
			}else
			{
			}
			return ret;
		}
		public static float GetFloat(JsonData jdata, string key) { return GetFloat(jdata, key, 0.0f); }
		
		/// <summary>
		/// 整数値の取得
		/// </summary>
		public static int GetInt(JsonData jdata, string key, int notExistValue)
		{
			if(!jdata.ContainsKey(key)){
				return notExistValue;
			}
			int ret = 0;
			JsonData tmp = jdata[key];
			// Only int and string values are read; a long or double value gives 0.
			if(tmp.IsInt){
				ret = (int)jdata[key];
			}else
			if(tmp.IsString){
				string strValue = (string)jdata[key]; // lv 扱い
		 		if(!int.TryParse(strValue, out ret)){ ret = 0;}
			}else
			{
			}
			return ret;
		}
		public static int GetInt(JsonData jdata, string key) { return GetInt(jdata, key, 0); }
		/// <summary>
		/// Reads the value itself instead of a key; null gives 0.
		/// </summary>
		public static int GetInt(JsonData jdata)
		{
			int ret = 0;
			if(jdata != null){
				if (jdata.IsInt){
					ret = (int) jdata;
				}else
				if(jdata.IsString){
					string strValue = (string) jdata; // lv 扱い
			 		if(!int.TryParse(strValue, out ret)){ ret = 0;}
				}else
				{
				}
			}
			return ret;
		}
		
		/// <summary>
		/// 長整数値の取得
		/// </summary>
		public static long GetLong(JsonData jdata, string key, long notExistValue)
		{
			if(!jdata.ContainsKey(key)){
				return notExistValue;
			}
			long ret = 0L;
			JsonData tmp = jdata[key];
			// Long, int and string values are read here, as in the single-argument overload below.
			if(tmp.IsLong){
				ret = (long)jdata[key];
			}else
			if(tmp.IsInt){
				ret = (long)(int)jdata[key];
			}else
			if(tmp.IsString){
				// An unparsable string gives 0L, not notExistValue.
				string strValue = (string)jdata[key]; // lv 扱い
		 		if(!long.TryParse(strValue, out ret)){ ret = 0L;}
			}else
			{
			}
			return ret;
		}
		public static long GetLong(JsonData jdata, string key) { return GetLong(jdata, key, 0L); }
		/// <summary>
		/// Same as GetInt(JsonData) but also accepts long values; null gives 0.
		/// </summary>
		public static long GetLong(JsonData jdata)
		{
			long ret = 0L;
			if(jdata != null){
				if(jdata.IsLong){
					ret = (long) jdata;
				}else 
				if(jdata.IsInt){
					ret = (long)(int) jdata;
				}else
				if(jdata.IsString){
					string strValue = (string) jdata; // lv 扱い
				 	if(!long.TryParse(strValue, out ret)){ ret = 0L;}
				}else{
				}
			}
			return ret;
		}
		
		/// <summary>
		/// 真偽値の取得
		/// </summary>
		public static bool GetFlag(JsonData jdata, string key, bool notExistValue)
		{
			// A real boolean is returned as is; anything else goes through GetInt with -1 marking
			// a missing key. So 0 or "0" gives false, 2 gives true, "abc" parses to 0 and gives
			// false, and a stored -1 returns notExistValue like a missing key.
			if(jdata.ContainsKey(key) && jdata[key].IsBoolean) return (bool)jdata[key];
			int flag = GetInt(jdata, key, -1);
			switch(flag)
			{
			case -1: return notExistValue;
			case  0: return false;
			default: return true;
			}
		}
		public static bool GetFlag(JsonData jdata, string key) { return GetFlag(jdata, key, false); }
		
		/// <summary>
		/// 存在チェック
		/// </summary>
		public static bool IsExist(JsonData from, string key)
		{
			return from.ContainsKey(key);
		}
		
		/// <summary> 値を書き込む再帰処理 </summary>
		public static void WriteValue(JsonWriter writer, string propertyName, object value)
		{
		    // The property name is written only when non-empty, so list items pass string.Empty.
		    // Int, long, ulong and float values are written through ToString and so appear as JSON
		    // strings, while bool and double are written as native values.
		    if (writer == null) return;
		    
		    //  プロパティ名
		    if(propertyName!=null && string.Empty!=propertyName){
			    writer.WritePropertyName(propertyName);
		    }
		
		    //  値
		         if (value is string ){ writer.Write(((string)value)); }
		    else if (value is int    ){ writer.Write(((int)   value).ToString()); }
		    else if (value is long   ){ writer.Write(((long)  value).ToString()); }
		    else if (value is ulong  ){ writer.Write(((ulong) value).ToString()); }
		    else if (value is float  ){ writer.Write(((float) value).ToString()); }
		    else if (value is bool   ){ writer.Write((bool)  value); }
		    else if (value is double ){ writer.Write((double)value); }
		    else if (value is Dictionary<string,object>){ WriteObject(writer, null, (Dictionary<string,object>)value); }
		    else if (value is List<object>){
		        // List items are written in order with no property names.
		        writer.WriteArrayStart();
		        foreach (object item in (List<object>)value){ WriteValue(writer, string.Empty, item); }
		        writer.WriteArrayEnd();
		    }
		    else if (value == null   ){ writer.Write((string)null); }
		}
		
		/// <summary> 辞書形式を書き込む再帰処理 </summary>
		public static void WriteObject(JsonWriter writer, string objectName, Dictionary<string,object> properties)
		{
		    if (writer == null) return;
			// A null dictionary writes nothing, not even its property name.
			if(properties == null) return;
			
		    //  プロパティ名
		    if(objectName!=null && string.Empty!=objectName){
			    writer.WritePropertyName(objectName);
		    }
		
		    // Entries follow the dictionary's enumeration order.
		    writer.WriteObjectStart();
		    foreach (var pair in properties)
		    {
		        string propertyName = pair.Key;  //キー
		        object value        = pair.Value;
				WriteValue(writer, propertyName, value);
		    }
		    writer.WriteObjectEnd();
		}
		
		public static void WriteArray(JsonWriter writer, string arrayName, List<object> objects)
		{
		    if (writer == null)  return;
			// A null list writes nothing, including its name.
			if(objects == null)  return;
		    
		    writer.WritePropertyName(arrayName);
		    writer.WriteArrayStart();
		    int arrayLength = objects.Count;
		    for (int i = 0; i < arrayLength; i++){
		        object value = objects[i];
				WriteValue(writer, string.Empty, value);
		    }
		    writer.WriteArrayEnd();
		}
	}
}
