using System.Collections;
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary>
	/// Base of every request. GetPreMessagePack lists the fields in the order the server reads
	/// them; NetGameSession packs that list as a MessagePack array (the body).
	/// </summary>
	public abstract class RequestBase
	{
		public RequestBase()
		{
		}

		public abstract List<object> GetPreMessagePack(string SubUrl);

		/// <summary>
		/// Collects the fields of one request (or of one record inside it) in order.
		/// Integers go in as long, strings as they are, lists as lists of packed values. The path
		/// given to the constructor only names the request in messages: it is not part of the
		/// body. A null (or a value of no packable kind) marks the request as not packable: the
		/// session then sends nothing and shows NET_ERR_REQUEST_NULL.
		/// </summary>
		public class PreMessagePacker
		{
			private string sub_url_;
			private List<object> list_ = new List<object>();

			public PreMessagePacker(string subUrl)
			{
				sub_url_ = subUrl;
			}

			public void Add<T>(T value)
			{
				object packed;
				if(!ToPackable(value, out packed)) {
					UnityEngine.Debug.LogWarning("PreMessagePacker: field " + list_.Count + " of " + sub_url_ + " cannot be packed");
					LanbeTix.SingletonMonoBehaviour<NetGameSession>.Instance.request_data_type_miss = list_.Count;
				}
				list_.Add(packed);
			}

			public List<object> Get()
			{
				return list_;
			}

			private static bool ToPackable(object value, out object packed)
			{
				packed = value;
				if(value == null) {
					return false;
				}
				if(value is string || value is byte[] || value is bool || value is double || value is float) {
					return true;
				}
				if(value is long || value is int || value is short || value is sbyte
					|| value is uint || value is ushort || value is byte || value is System.Enum) {
					packed = System.Convert.ToInt64(value);
					return true;
				}
				if(value is ulong) {
					packed = unchecked((long)(ulong)value);
					return true;
				}
				if(value is IList) {
					List<object> list = new List<object>();
					bool ok = true;
					foreach(object elem in (IList)value) {
						object p;
						ok &= ToPackable(elem, out p);
						list.Add(p);
					}
					packed = list;
					return ok;
				}
				return false;
			}
		}
	}
}
