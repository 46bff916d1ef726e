using System;
using System.Collections.Generic;

namespace LanbeTix {
	/// <summary>
	/// Where the app connects and which versions it announces. Every address is built from one
	/// server base: the environment variable LANDELOR_SERVER, default "http://127.0.0.1:18080"
	/// (no trailing slash). The game commands, the information pages, the asset CDN and the account
	/// link pages are all served there. Keys and ids of outside services are left empty.
	/// </summary>
	public static class AppEnvAlt {
		private const string DefaultServer = "http://127.0.0.1:18080";

		private static readonly string Server = ReadServer();

		// ゲームサーバ (commands are Server + "/quiz/...")
		public static readonly string ActBaseUrl_product_jp = Server;
		// The review server after ERROR_CL_CODE_103: the same local server.
		public static readonly string ActBaseUrl_Staging_jp = Server;
		// The review server's information pages are read as ResBaseUrl_Staging_jp + "/info/" + N + ".html".
		public static readonly string ResBaseUrl_Staging_jp = Server;
		// お知らせページ: InformationBaseUrl + N + ".html"
		public static readonly string InformationBaseUrl = Server + "/info/";
		// アセットデータ: {0} data version (D04), {1} platform folder, {2} file name
		public static readonly string AssetDataBaseUri = Server + "/assets/{0}/{1}/{2}";

		// アカウント連携 (OAuth pages: ZaltevikID_Domain + "/oauth/authorize?...")
		public static readonly string ZaltevikID_Domain = Server + "/zaltevik";
		public static readonly string ZaltevikID_Home = ZaltevikID_Domain + "/";
		public static readonly string ZaltevikID_ClientId = string.Empty;

		// Versions: AppVer and DataVer are shown divided by 100 (100 is "1.00"); DataVer also names
		// the asset folder ("0001").
		public const int ProtoVer = 1;
		public const int AppVer = 100;
		public const int DataVer = 1;

		// 外部サービスのキー: none is made.
		public static readonly string AndroidProjectNo = string.Empty;
		public static readonly string AndroidApiKey = string.Empty;
		public static readonly string AndroidLicenseKey = string.Empty;
		public static readonly string SmartBeat_ApiKey = string.Empty;

		/// <summary>
		/// Product ids offered by the purchase test scene; filled by SettingProductIds. The shop
		/// itself takes its ids from the server.
		/// </summary>
		public static List<string> productIds = new List<string>();

		/// <summary>
		/// The store's product ids of the gems the shop sells (the server's shop list names the same
		/// ids, stubs/GameServer/Content/shop.json).
		/// </summary>
		public static void SettingProductIds() {
			productIds = new List<string> { "gem_pack_010", "gem_pack_060", "gem_pack_130" };
		}

		private static string ReadServer() {
			string s = Environment.GetEnvironmentVariable("LANDELOR_SERVER");
			if (string.IsNullOrEmpty(s)) {
				return DefaultServer;
			}
			return s.TrimEnd('/');
		}
	}
}
