/*
 * Holds the auth ID, the invite code and the first-boot flag, and moves them to and from Unity
 * PlayerPrefs. Export writes all three and saves. Import reads them back, using an empty string or
 * 0 when a key is missing, and DeleteAll writes those same defaults and saves.
 */
using UnityEngine;

using LanbeTix;
using LandeLor.Game;

namespace LandeLor.Net
{
  /// <summary>
  /// ユーザーと端末情報の保存用ファイル
  /// </summary>
  public class Preference {
    public string AuthId;
    /// <summary>
    ///AuthStartで取得する InviteCode ※インストール後に既存ユーザー検索のためユーザー情報取得で更新がかかる可能性あり
    /// </summary>
    public string InviteCode;
    /// <summary>pref2.1.update</summary>
    /// <remarks>0=pre  1=Finished</remarks>
    public int EndFirstBoot;
    public Preference(){
    }

    //XMLへ書き出す時に呼ぶ
    public void Export(){
      // AuthId is stored under the key "UniqueId", and Import reads that same key back into
      // AuthId.
      PlayerPrefs.SetString("UniqueId",AuthId);
      PlayerPrefs.SetString("InviteCode",InviteCode);
      PlayerPrefs.SetInt("EndFirstBoot",EndFirstBoot);
      PlayerPrefs.Save();
    }
    //XMLから読み込んだあと呼ぶ
    public void Import(){
      AuthId = PlayerPrefs.GetString("UniqueId",string.Empty);
      InviteCode = PlayerPrefs.GetString("InviteCode",string.Empty);
      EndFirstBoot = PlayerPrefs.GetInt("EndFirstBoot",0);
    }

    /// <summary>
    /// 初回起動かどうかの判断をする関数
    /// </summary>
    public bool IsFirstBoot(){
      // Only 0 counts as a first boot; any other stored value counts as finished.
      return (EndFirstBoot == 0);
    }
    
    //データを全て削除
    public void DeleteAll(){
      PlayerPrefs.SetString("UniqueId",string.Empty);
      PlayerPrefs.SetString("InviteCode",string.Empty);
      PlayerPrefs.SetInt("EndFirstBoot",0);
      PlayerPrefs.Save();
    }
  }
}
