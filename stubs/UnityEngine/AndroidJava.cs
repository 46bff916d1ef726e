// Plain stand-in for the Unity engine (no renderer): the Android Java bridge. There is no Java VM:
// AndroidJavaClass/AndroidJavaObject answer the Java classes the game calls from plain C# stand-ins —
// com.unity3d.player.UnityPlayer (currentActivity, UnitySendMessage), the activity (device info, an
// empty push token, runOnUiThread running at once), the SD-card key chain (files under
// persistentDataPath/sdcard) and the billing manager (AndroidBilling: service available, purchases
// never succeed). Any other class or method answers default(T) and is logged once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	/// <summary>Never thrown by the stand-in (there is no Java side to fail).</summary>
	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	/// <summary>What a stand-in Java class implements: static and instance members by name.</summary>
	internal abstract class JavaClassImpl
	{
		public abstract string Name { get; }
		public virtual JavaInstance NewInstance(object[] args) { return new JavaInstance(this); }
		public virtual bool CallStatic(string method, object[] args, out object result) { result = null; return false; }
		public virtual bool GetStatic(string field, out object result) { result = null; return false; }
		public virtual bool Call(JavaInstance self, string method, object[] args, out object result) { result = null; return false; }
	}

	internal class JavaInstance
	{
		public readonly JavaClassImpl Class;
		public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
		public JavaInstance(JavaClassImpl cls) { Class = cls; }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal JavaClassImpl m_Class;
		internal JavaInstance m_Instance;   // null for a class object
		static readonly HashSet<string> s_Logged = new HashSet<string>();

		internal AndroidJavaObject() { }
		internal AndroidJavaObject(JavaInstance instance) { m_Instance = instance; m_Class = instance.Class; }

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = JavaVm.FindClass(className);
			m_Instance = m_Class != null ? m_Class.NewInstance(args ?? new object[0]) : new JavaInstance(new JavaVm.Unknown(className));
			// An unknown class name still yields a working object whose calls all give defaults,
			// unlike Unity, where the class lookup fails with an AndroidJavaException.
			if (m_Class == null) { m_Class = m_Instance.Class; LogOnce(className, "<init>"); }
		}

		internal static void LogOnce(string cls, string member)
		{
			string key = cls + "." + member;
			lock (s_Logged) { if (!s_Logged.Add(key)) return; }
			Debug.LogWarning("AndroidJava stand-in: no " + key + "; answering the default value");
		}
		internal static void ResetStandIn()
		{
			lock (s_Logged) s_Logged.Clear();
			JavaVm.Reset();
		}

		/// <summary>
		/// Does nothing here, whereas Unity's Dispose releases the underlying Java reference.
		/// </summary>
		public void Dispose() { }

		public void Call(string methodName, params object[] args) { CallImpl(methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Convert<ReturnType>(CallImpl(methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { CallStaticImpl(methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Convert<ReturnType>(CallStaticImpl(methodName, args)); }
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (m_Class.GetStatic(fieldName, out object r)) return Convert<FieldType>(r);
			LogOnce(m_Class.Name, fieldName);
			// A missing static field gives the default value here, while Unity throws an
			// AndroidJavaException.
			return default(FieldType);
		}

		object CallImpl(string method, object[] args)
		{
			args = args ?? new object[0];
			if (m_Instance == null) return CallStaticImpl(method, args);
			if (m_Class.Call(m_Instance, method, args, out object r)) return r;
			if (m_Class.CallStatic(method, args, out r)) return r;
			// A missing method gives null, so the generic Call gives default(T), unlike Unity,
			// which throws an AndroidJavaException for a method that does not exist.
			LogOnce(m_Class.Name, method);
			return null;
		}
		object CallStaticImpl(string method, object[] args)
		{
			if (m_Class.CallStatic(method, args ?? new object[0], out object r)) return r;
			LogOnce(m_Class.Name, method);
			return null;
		}

		static T Convert<T>(object v)
		{
			if (v == null) return default(T);
			if (v is T t) return t;
			if (v is JavaInstance ji && typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(ji);
			try { return (T)System.Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture); }
			catch (Exception) { return default(T); }
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			m_Class = JavaVm.FindClass(className);
			// An unknown class gives a class object whose calls all answer defaults, whereas Unity
			// fails with an AndroidJavaException when the class cannot be found.
			if (m_Class == null) { m_Class = new JavaVm.Unknown(className); LogOnce(className, "<class>"); }
			m_Instance = null;
		}
	}

	/// <summary>Stand-in device facts the activity reports (settable by the host/tests).</summary>
	public static class AndroidDevice
	{
		public static string Model = "StandIn Android Device";
		public static string OsVersion = "4.4.2";
		public static string ApplicationVersion = "1.0.0";
		/// <summary>"lang_COUNTRY" as the activity's GetLocale gives it.</summary>
		public static string Locale = "ja_JP";
		/// <summary>Push token the activity reports (empty: registration never completes).</summary>
		public static string PushToken = "";
		public static bool PlayServicesAvailable = true;
		/// <summary>Things the activity was asked to do (dialogs, notifications, indicator, window modes), one line each.</summary>
		public static readonly List<string> Calls = new List<string>();
		public static bool IndicatorShown;

		internal static void Reset()
		{
			Model = "StandIn Android Device"; OsVersion = "4.4.2"; ApplicationVersion = "1.0.0"; Locale = "ja_JP";
			PushToken = ""; PlayServicesAvailable = true; IndicatorShown = false;
			lock (Calls) Calls.Clear();
		}
		internal static void Record(string s) { lock (Calls) Calls.Add(s); }
	}

	/// <summary>The billing manager behind the bridge (jp.co.belletra.asdk.billing.BillingManager). The service
	/// is available and answers product requests for every requested id (title = id, empty description and
	/// price, unless a test set a product with SetProduct), but a payment is always answered Canceled —
	/// unless a test's own call set TestGrant, in which case the next payment answers a receipt (with an
	/// empty signature) and Purchased. The licence key handed over is only kept (LicenceKey), never checked.
	/// Answers go to the GameObject "Purchase", method "Send", as JSON, at the start of the next frame.</summary>
	public static class AndroidBilling
	{
		public const string ClassName = "jp.co.belletra.asdk.billing.BillingManager";
		public const string TargetObject = "Purchase";
		public const string TargetMethod = "Send";

		/// <summary>The key passed by SetBillingPublicKey (kept, not validated).</summary>
		public static string LicenceKey { get; internal set; }
		/// <summary>Tests only: when true, the next Payment succeeds (then it resets to false).</summary>
		public static bool TestGrant;
		/// <summary>Every product id a payment was asked for, in order.</summary>
		public static readonly List<string> PaymentRequests = new List<string>();
		/// <summary>Product ids consumed.</summary>
		public static readonly List<string> Consumed = new List<string>();
		internal static readonly Dictionary<string, string[]> s_Products = new Dictionary<string, string[]>();
		internal static int s_ServiceState;
		internal static int s_OrderNo;

		/// <summary>Tests: the store's details for a product id.</summary>
		public static void SetProduct(string id, string title, string desc, string price) { s_Products[id] = new[] { title, desc, price }; }

		internal static void Reset()
		{
			LicenceKey = null; TestGrant = false; s_ServiceState = 0; s_OrderNo = 0;
			PaymentRequests.Clear(); Consumed.Clear(); s_Products.Clear();
		}

		/// <summary>Value of a LanbeTix.PurchaseState / PurchaseErrorCode name, read from the game's enum when
		/// loaded (fallback: the order in the sources).</summary>
		internal static int EnumValue(string typeName, string name, int fallback)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(typeName, false);
				if (t != null && t.IsEnum && Enum.IsDefined(t, name)) return System.Convert.ToInt32(Enum.Parse(t, name), CultureInfo.InvariantCulture);
			}
			return fallback;
		}

		internal static string Q(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s ?? "")
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			return sb.Append('"').ToString();
		}

		internal static void SendState(string stateName, int stateFallback, string errorName, int errorFallback)
		{
			int st = EnumValue("LanbeTix.PurchaseState", stateName, stateFallback);
			int er = EnumValue("LanbeTix.PurchaseErrorCode", errorName, errorFallback);
			Send("{\"cmd\":0,\"state\":{\"state\":\"" + st + "\",\"errorcode\":\"" + er + "\"}}");
		}
		internal static void Send(string json) { EngineHost.SendNativeMessage(TargetObject, TargetMethod, json); }
	}

	/// <summary>The stand-in Java classes.</summary>
	internal static class JavaVm
	{
		internal sealed class Unknown : JavaClassImpl
		{
			readonly string m_Name;
			public Unknown(string name) { m_Name = name; }
			public override string Name { get { return m_Name; } }
		}

		static readonly Dictionary<string, JavaClassImpl> s_Classes = new Dictionary<string, JavaClassImpl>();
		static JavaInstance s_Activity;
		static JavaInstance s_Billing;

		internal static void Reset()
		{
			s_Activity = null;
			s_Billing = null;
			AndroidDevice.Reset();
		}

		static JavaVm()
		{
			foreach (JavaClassImpl c in new JavaClassImpl[] { new UnityPlayer(), new Activity(), new Window(), new SDCardAccess(), new BillingManager() })
				s_Classes[c.Name] = c;
		}

		internal static JavaClassImpl FindClass(string name)
		{
			if (name == null) return null;
			s_Classes.TryGetValue(name.Replace('/', '.'), out JavaClassImpl c);
			return c;
		}

		static string Arg(object[] a, int i) { return a.Length > i && a[i] != null ? a[i].ToString() : null; }

		internal static JavaInstance ActivityInstance
		{
			get { if (s_Activity == null) s_Activity = new JavaInstance(s_Classes["com.unity3d.player.UnityPlayerNativeActivity"]); return s_Activity; }
		}

		sealed class UnityPlayer : JavaClassImpl
		{
			public override string Name { get { return "com.unity3d.player.UnityPlayer"; } }
			public override bool GetStatic(string field, out object result)
			{
				result = null;
				if (field != "currentActivity") return false;
				result = ActivityInstance;
				return true;
			}
			public override bool CallStatic(string method, object[] args, out object result)
			{
				result = null;
				if (method != "UnitySendMessage") return false;
				EngineHost.SendNativeMessage(Arg(args, 0), Arg(args, 1), Arg(args, 2) ?? "");
				return true;
			}
		}

		sealed class Activity : JavaClassImpl
		{
			public override string Name { get { return "com.unity3d.player.UnityPlayerNativeActivity"; } }
			public override bool CallStatic(string method, object[] args, out object result)
			{
				result = null;
				switch (method)
				{
					case "GetApplicationVersion": result = AndroidDevice.ApplicationVersion; return true;
					case "GetOsVersion": result = AndroidDevice.OsVersion; return true;
					case "GetDeviceName": result = AndroidDevice.Model; return true;
					case "GetLocale": result = AndroidDevice.Locale; return true;
					case "ShowAlertDialog": AndroidDevice.Record("AlertDialog: " + Arg(args, 0) + " | " + Arg(args, 1) + " | " + Arg(args, 2)); return true;
				}
				return false;
			}
			public override bool Call(JavaInstance self, string method, object[] args, out object result)
			{
				result = null;
				switch (method)
				{
					case "runOnUiThread":
						if (args.Length > 0 && args[0] is AndroidJavaRunnable r) r();
						return true;
					case "getWindow":
						if (!self.Fields.TryGetValue("window", out object w)) { w = new JavaInstance(s_Classes["android.view.Window"]); self.Fields["window"] = w; }
						result = w;
						return true;
					case "GetGcmRegisterId": result = AndroidDevice.PushToken; return true;
					case "CheckPlayServices": result = AndroidDevice.PlayServicesAvailable; return true;
					case "RegisterInBackground": AndroidDevice.Record("RegisterInBackground: " + Arg(args, 0)); return true;
					case "ShowIndicator": AndroidDevice.IndicatorShown = true; return true;
					case "HideIndicator": AndroidDevice.IndicatorShown = false; return true;
					case "LocalNotify": AndroidDevice.Record("LocalNotify: " + Arg(args, 0) + " | " + Arg(args, 1) + " | " + Arg(args, 2) + " | " + Arg(args, 3)); return true;
				}
				return CallStatic(method, args, out result);
			}
		}

		sealed class Window : JavaClassImpl
		{
			public override string Name { get { return "android.view.Window"; } }
			public override bool Call(JavaInstance self, string method, object[] args, out object result)
			{
				result = null;
				if (method == "setSoftInputMode") { AndroidDevice.Record("setSoftInputMode: " + Arg(args, 0)); return true; }
				if (method == "addFlags" || method == "clearFlags") { AndroidDevice.Record(method + ": " + Arg(args, 0)); return true; }
				return false;
			}
		}

		/// <summary>Strings stored at "external storage" paths: files under persistentDataPath/sdcard.</summary>
		sealed class SDCardAccess : JavaClassImpl
		{
			public override string Name { get { return "jp.co.belletra.asdk.sdcard.SDCardAccess"; } }

			static string Map(string path)
			{
				string root = Path.Combine(EngineHost.PersistentDataPath, "sdcard");
				List<string> parts = new List<string>();
				foreach (string p in (path ?? "").Replace('\\', '/').Split('/'))
				{
					if (p.Length == 0 || p == ".") continue;
					if (p == "..") { if (parts.Count > 0) parts.RemoveAt(parts.Count - 1); continue; }
					parts.Add(p);
				}
				if (parts.Count == 0) parts.Add("_");
				return Path.Combine(root, Path.Combine(parts.ToArray()));
			}

			public override bool CallStatic(string method, object[] args, out object result)
			{
				result = null;
				switch (method)
				{
					case "CanUseExternalStorage": result = true; return true;
					case "Write":
						{
							string f = Map(Arg(args, 0));
							Directory.CreateDirectory(Path.GetDirectoryName(f));
							File.WriteAllText(f, Arg(args, 1) ?? "", new UTF8Encoding(false));
							return true;
						}
					case "Get":
						{
							string f = Map(Arg(args, 0));
							result = File.Exists(f) ? File.ReadAllText(f, Encoding.UTF8) : null;
							return true;
						}
					case "Delete":
						{
							string f = Map(Arg(args, 0));
							if (File.Exists(f)) File.Delete(f);
							return true;
						}
				}
				return false;
			}
			public override bool Call(JavaInstance self, string method, object[] args, out object result) { return CallStatic(method, args, out result); }
		}

		sealed class BillingManager : JavaClassImpl
		{
			public override string Name { get { return AndroidBilling.ClassName; } }

			public override bool CallStatic(string method, object[] args, out object result)
			{
				result = null;
				switch (method)
				{
					case "CreateInstance":
						if (s_Billing == null) s_Billing = new JavaInstance(this);
						result = s_Billing;
						return true;
					case "DeleteInstance":
						s_Billing = null;
						AndroidBilling.s_ServiceState = 0;
						return true;
					case "SetBillingPublicKey":
						AndroidBilling.LicenceKey = Arg(args, 0);
						return true;
				}
				return false;
			}

			public override bool Call(JavaInstance self, string method, object[] args, out object result)
			{
				result = null;
				switch (method)
				{
					case "Initialize":
						AndroidBilling.s_ServiceState = 1;
						AndroidBilling.SendState("Initialized", 1, "None", 0);
						return true;
					case "GetServiceState":
						result = AndroidBilling.s_ServiceState;
						return true;
					case "ClearProductInfo":
						self.Fields["products"] = new List<string>();
						return true;
					case "AddProductInfo":
						{
							if (!self.Fields.TryGetValue("products", out object l)) { l = new List<string>(); self.Fields["products"] = l; }
							((List<string>)l).Add(Arg(args, 0));
							return true;
						}
					case "RequestProductInfo":
						{
							self.Fields.TryGetValue("products", out object l);
							foreach (string id in (List<string>)l ?? new List<string>())
							{
								string[] p;
								if (!AndroidBilling.s_Products.TryGetValue(id, out p)) p = new[] { id, "", "" };
								AndroidBilling.Send("{\"cmd\":2,\"product\":{\"id\":" + AndroidBilling.Q(id) + ",\"title\":" + AndroidBilling.Q(p[0]) +
									",\"desc\":" + AndroidBilling.Q(p[1]) + ",\"price\":" + AndroidBilling.Q(p[2]) + "}}");
							}
							AndroidBilling.SendState("GotProductList", 6, "None", 0);
							return true;
						}
					case "Payment":
						{
							string id = Arg(args, 0), extra = Arg(args, 1) ?? "";
							AndroidBilling.PaymentRequests.Add(id);
							if (AndroidBilling.TestGrant)
							{
								AndroidBilling.TestGrant = false;
								int n = ++AndroidBilling.s_OrderNo;
								string purchase = "{\"productId\":" + AndroidBilling.Q(id) + ",\"orderId\":\"standin-order-" + n + "\",\"purchaseToken\":\"standin-token-" + n +
									"\",\"developerPayload\":" + AndroidBilling.Q(extra) + "}";
								AndroidBilling.Send("{\"cmd\":1,\"key\":" + AndroidBilling.Q(id) + ",\"receipt\":{\"signature\":\"\",\"purchase\":" + AndroidBilling.Q(purchase) + "}}");
							}
							else
							{
								AndroidBilling.SendState("Canceled", 9, "None", 0);
							}
							return true;
						}
					case "Consume":
						AndroidBilling.Consumed.Add(Arg(args, 0));
						result = true;
						return true;
					case "IsConsuming":
						result = false;
						return true;
					case "Test1":
					case "Test3":
						return true;
				}
				return CallStatic(method, args, out result);
			}
		}
	}
}
