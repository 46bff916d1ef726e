using System;
using System.IO;

namespace Alrivel {
	public static class UnitySettings {
		public static void DumpEditorSettings(Action<object> action) {
			string str = "EditorSettings -- Editor : ";
#if UNITY_EDITOR_WIN
			str += "Windows";
#elif UNITY_EDITOR_OSX
			str += "OS X";
#else
			str += "Unknown";
#endif
			str += " -- Platform : ";
#if UNITY_ANDROID
			str += "UNITY_ANDROID";
#elif UNITY_EDITOR_WIN
			str += "UNITY_EDITOR_WIN";			
#elif UNITY_EDITOR_OSX
			str += "UNITY_EDITOR_OSX";
#elif UNITY_EDITOR
			str += "UNITY_EDITOR";
#endif
			str += " -- Devel : ";
#if ALRIVEL_IOS_XCODE_DEVELOPMENT
			str += "ALRIVEL_IOS_XCODE_DEVELOPMENT";
#else
			str += "None";
#endif
			action(str);
		}
	}

	public static class UserEnviroment {
		private static string TempPrefix_;

		public static void AddPath(string path) {
			var prevPath = Get("PATH");
			if(string.IsNullOrEmpty(GetTemp("PrevPath")))
				SetTemp("PrevPath", prevPath);
			prevPath = path + Path.PathSeparator + prevPath;
			Set("PATH", prevPath);
		}
		public static string Get(string key) {
			var result = System.Environment.GetEnvironmentVariable(key);
			return (result == null) ? string.Empty : result;
		}
		public static bool Set(string key, string val) {
			var cur = Get(key);
			if(cur != val)
				System.Environment.SetEnvironmentVariable(key, val);
			if(string.IsNullOrEmpty(cur))
				return false;
			return cur != val;
		}

		static string TempPrefix {
			get {
				if(TempPrefix_ == null) TempPrefix_ = typeof(UserEnviroment).Namespace + System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
				return TempPrefix_;
			}
		}
		static string MakeTempKey(string key) {
			return TempPrefix + key;
		}
		public static string GetTemp(string key) {
			return Get(MakeTempKey(key));
		}
		public static void SetTemp(string key, string val) {
			Set(MakeTempKey(key), val);
		}
	}
}

namespace Alrivel {
	class Alrivel
	{
		public Alrivel()
		{
		}
	}
}

namespace ExcelDataStructure
{
	/////////////////////////////////////////////////////
	// ヘッダー
	public struct ExcelDataHeader
	{
		public int format_id;		// <フォーマットハッシュ値
		public int data_num;
	}
}



namespace ExcelDataStructure
{
	enum enAbility
	{
		stAbility_FORMAT = -980706577,	// Ability
	}
}


namespace ExcelDataStructure
{
	enum enCharaDispOffset
	{
		CHARADISPOFFSET_000,
		CHARADISPOFFSET_001,
		CHARADISPOFFSET_002,

		stCharaDispOffset_COUNT,
		stCharaDispOffset_FORMAT = -1438884439,	// CharaDispOffset
	}
}



namespace ExcelDataStructure
{
	enum enChargeMagicEnTable
	{
		stChargeMagicEnTable_FORMAT = -213860059,	// ChargeMagicEnTable
	}
}


namespace ExcelDataStructure
{
	enum enChargeMagicPcTable
	{
		stChargeMagicPcTable_FORMAT = -1425749061,	// ChargeMagicPcTable
	}
}



namespace ExcelDataStructure
{
	enum enMonstDispOffset
	{
		stMonstDispOffset_FORMAT = -855124780,	// MonstDispOffset
	}
}


namespace ExcelDataStructure
{
	enum enMonsterList
	{
		stMonsterList_FORMAT = 845149805,	// MonsterList
	}
}



namespace ExcelDataStructure
{
	enum enQuickMagicTable
	{
		stQuickMagicTable_FORMAT = -213860059,	// QuickMagicTable
	}
}



namespace ExcelDataStructure
{
	enum enRarityRate
	{
		stRarityRate_FORMAT = -1364106715,	// RarityRate
	}
}


namespace ExcelDataStructure
{
	enum engrowupList
	{
		stgrowupList_FORMAT = -1049687611,	// growupList
	}
}

namespace GooglePlayGames.BasicApi {
	public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
	public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
namespace GooglePlayGames.BasicApi.Multiplayer {
	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
namespace LitJson {
	internal enum Condition {
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
	internal struct PropertyMetadata {
		public System.Reflection.MemberInfo Info;
		public bool IsField;
		public System.Type Type;
	}
	public delegate IJsonWrapper WrapperFactory ();
}
namespace NativeDialogModes {
	public enum eModes {
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG = 1
	}
}
namespace SNS.Twitter {
	public delegate void AccessTokenCallback (bool success, AccessTokenResponse response);
	public delegate void PostTweetCallback (bool success);
	public delegate void RequestTokenCallback (bool success, RequestTokenResponse response);
}
namespace RenriNia {
	internal enum MouseButtonDown {
		MBD_LEFT,
		MBD_RIGHT,
		MBD_MIDDLE
	}
}
namespace LandeLor {
	enum BUTTON_STAT {
		eNone,
		eOnEdge,
		eHold,
		eRelease,
		eOffEdge
	}
	public enum enAspectTestType {
		eTestType_OutView,
		eTestType_Top,
		eTestType_Right,
		eTestType_Left,
		eTestType_Center,
		eTestType_Bottom,
		eTestType_All,
		eTestTypeNum
	}
	public enum enBGSymbol {
		eSymbol_Party,
		eSymbol_Summon,
		eSymbol_Shop,
		eSymbol_MyMenu
	}
	public enum enInOutObject {
		InOutObject_Base,
		InOutObject_Belt,
		InOutObject_Text,
		InOutObject_Button,
		InOutObject_All
	}
	public enum enPartyEditDispType {
		eDispType_A,
		eDispType_B,
		eDispType_None
	}
	public enum enPartyMenuContent {
		eContent_Edit = 0x0,
		eContent_Train = 0x1,
		eContent_Evolve = 0x2,
		eContent_Sell = 0x3,
		eContent_Book = 0x4,
		eContent_Item = 0x5,
		eContent_Num = 0x6,
		eContent_None = -1,
		Pasive = eContent_Edit,
		Refine = eContent_Train,
		Evolution = eContent_Evolve,
		Selle = eContent_Sell,
		Favorite = eContent_Book,
		ShortCut = eContent_Item
	}
	public enum enTagType {
		eTag_Leader,
		eTag_Friend,
		eTag_None,
		eTag_num
	}
}
namespace LandeLor.Core {
#region Interfaces
	public interface IScene {
		void UpdateEnter();
		void UpdateEnterFadeIn();
		void UpdateMain();
		void UpdateLeaveFadeOut();
		void UpdateLeave();
	}
#endregion
}
namespace LandeLor.Game {
	enum eEffectStep {
		eStep_Load,
		eStep_LoadWait,
		eStep_Effect,
		eStep_Result
	}
	enum enPageState {
		PageState_Stay,
		PageState_LeftLeave,
		PageState_LeftEnter,
		PageState_RightLeave,
		PageState_RightEnter
	}
	public struct stTexUVInfo {
		public LanbeTix.Gfx.TexUVList UVList;
		public LanbeTix.Gfx.TexUVData UVData;
	}
}
namespace LandeLor.Net {
	public enum ResponseCode : long {
		ERROR_SERVER_MAINTENANCE = -1L,
		ERROR_SERVER_ERROR = -2L,
		ERROR_SESSION_NOTFOUND = -10L,
		ERROR_SESSION_TIMEOUT = -11L,
		ERROR_CL_APP_VERSION = -100L,
		ERROR_CL_DATA_VERSION = -101L,
		ERROR_CL_PROTOCOL_VERSION = -102L,
		ERROR_CL_CODE_103 = -103L,
		ERROR_CL_CODE_100 = -100L,
		ERROR_CL_CODE_101 = -101L,
		ERROR_CL_CODE_102 = -102L,
		ERROR_CLIENT_BAD_VERSION = -100L,
		ERROR_CLIENT_BAD_PROTOCOL = -102L,
		ERROR_CLIENT_DIRECT_ACCESS = -104L,
		ERROR_CLIENT_STAMINA = -105L,
		ERROR_REQUEST_NOTFOUND = -2000L,
		ERROR_REQUEST_ILLEGAL = -2001L,
		ERROR_DB_CONNECT_ERROR = -3000L,
		ERROR_DB_SQL_ERROR = -3001L,
		ERROR_INVITE_CODE_ILLEGAL = -10000L,
		ERROR_AUTH_NGWORD = -20000L,
		ERROR_AUTH_ACCOUNT = -20001L,
		ERROR_YOU_ARE_BANNED = -20002L,
		ERROR_FOLLOW_ALREADY = -30000L,
		ERROR_FOLLOW_MAX_BY_LEVEL = -30001L,
		ERROR_FOLLOW_MAX = -30002L,
		ERROR_FOLLOW_USER_FOLLOWER_MAX = -30003L,
		ERROR_UNFOLLOW_USER_NOT_FOLLOW = -30004L,
		ERROR_NO_GEM = -40000L,
		ERROR_HOLDER_MAX = -40001L,
		ERROR_MP_MAX = -40002L,
		ERROR_ALL_PRESENT_OVER = -50000L,
		ERROR_SOME_PRESENT_OVER = -50001L,
		ERROR_ALL_PRESENT_OVER_GET_ALL = -50002L,
		ERROR_ALL_PRESENT_EXPIRED = -50003L,
		ERROR_SOME_PRESENT_EXPIRED = -50004L,
		ERROR_ALL_PRESENT_EXPIRED_GET_ALL = -50005L,
		ERROR_SOME_PRESENT_EXPIRED_OVER = -50006L,
		ERROR_USER_FORUM_60000 = -60000L,
		ERROR_USER_FORUM_60001 = -60001L,
		ERROR_USER_FORUM_60002 = -60002L,
		ERROR_USER_FORUM_60003 = -60003L,
		ERROR_USER_FORUM_60004 = -60004L,
		ERROR_USER_FORUM_60005 = -60005L,
		ERROR_USER_FORUM_60006 = -60006L,
		ERROR_USER_FORUM_60007 = -60007L,
		ERROR_MONSTER_FORUM_LENGTH_OVER = -80000L,
		ERROR_MONSTER_FORUM_NGWORD = -80001L,
		ERROR_MONSTER_FORUM_CANNOT_DELETE = -80002L,
		ERROR_MONSTER_FORUM_LIKE_SELF_COMMENT = -80003L,
		ERROR_MONSTER_FORUM_ALREADY_LIKE = -80004L,
		ERROR_MONSTER_FORUM_MAX_LIKE = -80005L,
		ERROR_GACHA_NOT_FOUND = -90000L,
		ERROR_GACHA_BAD_REQUEST = -90001L,
		ERROR_GACHA_NOT_ENOUGH_GEM = -90002L,
		ERROR_GACHA_NOT_ENOUGH_FRND = -90003L,
		ERROR_GACHA_NOT_ENOUGH_GLD = -90004L,
		ERROR_GACHA_NOT_ENOUGH_GLD_SUB = -90005L,
		ERROR_GACHA_NOT_ENOUGH_SLV = -90006L,
		ERROR_GACHA_NOT_ENOUGH_SLV_SUB = -90007L,
		ERROR_GACHA_NOT_ENOUGH_BRNZ = -90008L,
		ERROR_GACHA_NOT_ENOUGH_BRNZ_SUB = -90009L,
		ERROR_GACHA_PLAY_FAILED = -90010L,
		ERROR_MONSTER_ENHANCE_MAX_LEVEL = -100000L,
		ERROR_MONSTER_ENHANCE_FAVORITE_MATERIAL = -100001L,
		ERROR_MONSTER_ENHANCE_COIN_SHORTAGE = -100002L,
		ERROR_MONSTER_ENHANCE_MATERIAL_IS_EMPTY = -100003L,
		ERROR_PARTY_NO_COST = -110000L,
		ERROR_PARTY_NO_ABILITY_COST = -110001L,
		ERROR_PARTY_ABILITY_NOT_OPEN = -110002L,
		ERROR_PARTY_PROPERTY_NOT_MATCH = -110003L,
		ERROR_PARTY_NOT_MAX_LV = -110004L,
		Ok = 0L,
		Nil = 99999999L,
		NoAuthId = 99990000L,
		RequestBusy = 99990001L
	}
}
namespace LanbeTix {
	public delegate bool FileLoadedPostProcess(FileResultObject fro);
	public enum PurchaseCommand {
		Illegal = -1,
		State = 0x0,
		Receipt = 0x1,
		Product = 0x2,
		Purchased = Receipt,
		ProductInfoFetched = Product
	}
	public enum PurchaseErrorCode {
		None,
		Uninitialize,
		Disable,
		ServiceStart,
		ReceivedReceipt,
		IllegalProduct,
		Other,
		Error_Implementation
	}
	public enum PurchaseReceiptResult {
		None,
		Sending,
		Succeeded,
		improper,
		AlreadyReceived,
		Error,
		Idle = None
	}
	public enum PurchaseState {
		None,
		Initialized,
		Purchasing,
		Purchased,
		Failed,
		GettingProductList,
		GotProductList,
		Consuming,
		Consumed,
		Canceled,
		Idle = None
	}
	public enum TouchState {
		BEGAN,
		ENDED,
		MOVED
	}
	public enum TouchSwipeDirection {
		None,
		Up,
		Down,
		Left,
		Right
	}
}
namespace LanbeTix.Gfx {
	public interface IRenderElement {
		LanbeTix.Gfx.RenderElementType renderElementType {
			get;
		}
		void Begin();
		bool Render();
		void End();
		bool IsChange(IRenderElement nextElement);
	}
	public delegate void LetterBoxRenderer (UnityEngine.Vector2 size);
	public delegate void onTouchBegin (ViewBase v, TouchInfo touchInfo);
	public delegate void onTouchEnd (ViewBase v, TouchInfo touchInfo);
	public delegate void onTouchMove (ViewBase v, TouchInfo touchInfo);
	public enum RenderElementType : int {
		Sprite,
		User
	}
	public enum XeSpriteRenderType : int {
		Unknown = -1,
		Default = 0,
		Add = 1,
		mul = 2,
		Monochrome = 3
	}
}
