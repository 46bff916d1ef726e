/*
 * Loads the quest map screen data from /quiz/quest/map. The Request sends a MapId only when it is
 * zero or more, so a negative value asks without one. The Response walks the reply in a fixed
 * order: maps, the home map, areas, the event and tournament area ids, banners, pop-ups, gift and
 * login counters, a list of daily bonus lists, accumulated bonuses, achieved ids, and the message
 * and information page numbers. Each list entry is itself a map, read field by field with its own
 * nested unpacker. Each list stays empty when its map is not read.
 */
using System;
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class QuestMap
		: CommandBase<QuestMap, QuestMap.Request, QuestMap.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public QuestMap() : base() {
			SubUrl = "/quiz/quest/map";
			return;
		}

		//=========================================================================
		/// リクエスト.
		public class Request : RequestBase
		{
			//-------------------------------------------------------------------------
			// コンストラクタ.
			public Request() : base() {
				return;
			}

			// メッセージパッカー作成.
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);
				// マップナビから変更時のみ送る.
				if (MapId >= 0) {
					// MapId defaults to 0, which passes the check. For example, a MapId of -1
					// sends no value at all, while 0 or 5 is appended as a long.
					packer.Add<long>(MapId);
				}
				return packer.Get();
			}

			//=========================================================================
			public long MapId;
			//=========================================================================
		}

		/// レスポンス.
		public class Response : ResponseBase
		{
			//=========================================================================
			public class MapInfo
			{
				public long MapId;
				public string MapName;
				public long MapState;
			}
			public class MapAreaInfo
			{
				public long AreaId;
				public string AreaName;
				public long AreaState;
			}
			public class BannerInfo
			{
				public long TextureId;
				public string Type;
				public long SubId;
				public long StartTime;
				public long EndTime;
				public long DispOrder;
			}
			public class PopUpInfo
			{
				public string Title;
				public string Body;
				public long ImageId;
				public long WindowType;
				public long BtnType;
				public long GroupId;
			}
			public class LoginBonus
			{
				public long BonusId;
				public long ItemId;
				public long Count;
			}
			//=========================================================================
			// コンストラクタ.
			public Response() : base() {
				return;
			}

			/// ポスト受信.
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpacker = new ResponseBase.PostMessageUnpacker(objs);
				unpacker.Get<ResponseCode>(ref this.ResponseCode);
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				// マップ詳細情報.
				Dictionary<object, object> packedMapInfoDict = null;
				// Each list in this reply is a map with long keys from 0 to Count-1. An entry is
				// fetched by index, wrapped in its own unpacker, and read into a new object before
				// it is appended.
				if (unpacker.Get<Dictionary<object, object>>(ref packedMapInfoDict)) {
					for (long i = 0; i < packedMapInfoDict.Count; ++i) {
						var mapInfo = new MapInfo();
						// The as cast yields null when an entry is not itself a map.
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedMapInfoDict[i] as Dictionary<object, object>);
						unpacker1.Get<long>(ref mapInfo.MapId);
						unpacker1.Get<string>(ref mapInfo.MapName);
						unpacker1.Get<long>(ref mapInfo.MapState);
						this.MapInfoList.Add(mapInfo);
					}
				}
				
				// HomeMap is read from the outer unpacker between the map list and the area list,
				// so these reads must follow the reply's order exactly.
				unpacker.Get<long>(ref this.HomeMap);

				// エリア詳細情報.
				Dictionary<object, object> packedMapAreaInfoDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedMapAreaInfoDict)) {
					for (long i = 0; i < packedMapAreaInfoDict.Count; ++i) {
						var areaInfo = new MapAreaInfo();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedMapAreaInfoDict[i] as Dictionary<object, object>);
						unpacker1.Get<long>(ref areaInfo.AreaId);
						unpacker1.Get<string>(ref areaInfo.AreaName);
						unpacker1.Get<long>(ref areaInfo.AreaState);
						this.MapAreaInfoList.Add(areaInfo);
					}
				}
				// マラソンエリアのID.
				unpacker.Get<long>(ref this.Event);
				// 精霊杯エリアのID.
				unpacker.Get<long>(ref this.Tournament);

				// バナー情報(アレイ).
				Dictionary<object, object> packedBannerListDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedBannerListDict)) {
					for (long i = 0; i < packedBannerListDict.Count; ++i) {
						var banner = new BannerInfo();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedBannerListDict[i] as Dictionary<object, object>);
						unpacker1.Get<long>(ref banner.TextureId);
						unpacker1.Get<string>(ref banner.Type);
						unpacker1.Get<long>(ref banner.SubId);
						unpacker1.Get<long>(ref banner.StartTime);
						unpacker1.Get<long>(ref banner.EndTime);
						unpacker1.Get<long>(ref banner.DispOrder);
						this.BannerList.Add(banner);
					}
				}

				// ポップアップ情報.
				Dictionary<object, object> packedPopUpInfoDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedPopUpInfoDict)) {
					for (long i = 0; i < packedPopUpInfoDict.Count; ++i) {
						var popUpInfo = new PopUpInfo();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedPopUpInfoDict[i] as Dictionary<object, object>);
						unpacker1.Get<string>(ref popUpInfo.Title);
						unpacker1.Get<string>(ref popUpInfo.Body);
						unpacker1.Get<long>(ref popUpInfo.ImageId);
						unpacker1.Get<long>(ref popUpInfo.WindowType);
						unpacker1.Get<long>(ref popUpInfo.BtnType);
						unpacker1.Get<long>(ref popUpInfo.GroupId);
						this.PopUpInfoList.Add(popUpInfo);
					}
				}

				// プレゼントされている贈り物の数.
				unpacker.Get<long>(ref this.GiftNum);
				// 毎日ログインボーナス 何日目の報酬か.
				unpacker.Get<long>(ref this.DailyLoginBonusIndex);
				// 毎日ログインボーナスを使い切ったか.
				unpacker.Get<long>(ref this.Loop);

				// 毎日ログインボーナス情報.
				Dictionary<object, object> packedDailyLoginDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedDailyLoginDict)) {
					for (long i = 0; i < packedDailyLoginDict.Count; ++i) {
						var dailyLoginList = new List<LoginBonus>();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedDailyLoginDict[i] as Dictionary<object, object>);
						// The loop runs GetObjCount() times and tries one map Get per pass. A pass
						// whose Get fails adds nothing, so a day's list can be shorter than that
						// count.
						for (int j = 0; j < unpacker1.GetObjCount(); ++j) {
							Dictionary<object, object> dailyLoginInfoDict = null;
							if (unpacker1.Get<Dictionary<object, object>>(ref dailyLoginInfoDict))  {
								var loginBonus = new LoginBonus();
								var detailUnpacker = new ResponseBase.PostMessageUnpacker(dailyLoginInfoDict);
								detailUnpacker.Get<long>(ref loginBonus.BonusId);
								detailUnpacker.Get<long>(ref loginBonus.ItemId);
								detailUnpacker.Get<long>(ref loginBonus.Count);
								dailyLoginList.Add(loginBonus);
							}
						}
						// One inner list is added per day even when it came out empty, so
						// DailyLoginBonuses matches the size of the packed day map. For example,
						// three days give three inner lists.
						this.DailyLoginBonuses.Add(dailyLoginList);
					}
				}

				// 累積ログインボーナス日数.
				unpacker.Get<long>(ref this.AccumulationLoginTimes);
				// 累積ログインボーナス情報.
				Dictionary<object, object> packedAccumulationLoginDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedAccumulationLoginDict)) {
					// Unlike the other lists, this one walks every entry with foreach instead of
					// indexing from 0 to Count-1, so its keys need not be longs. Entries are added
					// in the order the dictionary enumerates them.
					foreach (var pair in packedAccumulationLoginDict)
					{
						var loginBonus = new LoginBonus();
						var detailUnpacker = new ResponseBase.PostMessageUnpacker(pair.Value as Dictionary<object, object>);
						detailUnpacker.Get<long>(ref loginBonus.BonusId);
						detailUnpacker.Get<long>(ref loginBonus.ItemId);
						detailUnpacker.Get<long>(ref loginBonus.Count);

						this.AccumulationLoginBonuses.Add(loginBonus);
					}
				}

				// 達成済みのアチーブメントのID.
				Dictionary<object, object> packedAchieveListDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedAchieveListDict)) {
					for (long i = 0; i < packedAchieveListDict.Count; ++i) {
						// Each achieved id must be a boxed long for this unboxing cast to succeed.
						this.AchieveIdList.Add((long)packedAchieveListDict[i]);
					}
				}

				// 受取っていないお知らせの数.
				unpacker.Get<long>(ref this.MessageNum);
				// お知らせの現在のページ.
				unpacker.Get<long>(ref this.InformationPageNumber);
				// MessageNum and InformationPageNumber are the last named reads; ExtraData then
				// gets the unpacker before it is closed.
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public List<MapInfo> MapInfoList = new List<MapInfo>();
			public long HomeMap;
			public List<MapAreaInfo> MapAreaInfoList = new List<MapAreaInfo>();
			public long Event;
			public long Tournament;
			public List<BannerInfo> BannerList = new List<BannerInfo>();
			public List<PopUpInfo> PopUpInfoList = new List<PopUpInfo>();
			public long GiftNum;
			public long DailyLoginBonusIndex;
			public long Loop;
			/// <summary>
			/// The outer index is a day's position in the reply, and each inner list holds the
			/// bonuses of that day.
			/// </summary>
			public List<List<LoginBonus>> DailyLoginBonuses = new List<List<LoginBonus>>();
			public long AccumulationLoginTimes;
			public List<LoginBonus> AccumulationLoginBonuses = new List<LoginBonus>();
			public List<long> AchieveIdList = new List<long>();
			public long MessageNum;
			public long InformationPageNumber;
			//=========================================================================
		}
	}
}
