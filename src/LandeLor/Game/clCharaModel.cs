/*
 * Loads a player or monster model from an asset bundle and wraps an instantiated copy in a
 * ModelBase. LoadModel builds the bundle name and requests it, and the request then calls
 * CharaModelLoadCB, which picks the prefab, instantiates it through CreateModelBase and hides it.
 * ModelBase stays null until that callback succeeds.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Menu;

namespace LandeLor.Game
{
	//=========================================================================
	/// <summary>
	/// キャラモデルクラス
	/// </summary>
	//=========================================================================
	public class clCharaModel
	{
		int					m_type, m_id, m_no;
		GameObject			m_prefab;
		string				m_resourcePath;

		ModelBase			m_model_base;

		// 呼べないように
		clCharaModel()
		{
		}
		public clCharaModel( int id, int type = 0 )
		{
			m_type	= type;
			m_id	= id;
			// Only the last four decimal digits name the model; e.g. id 10023 gives 23.
			m_no	= id%10000;
		}

		public ModelBase ModelBase
		{
			get
			{
				return m_model_base;
			}
		}

		public int ModelId
		{
			get {
				return m_id;
			}
		}

		/// <summary>
		/// モデルプレハブ読み込み
		/// </summary>
		public void LoadModel( AssetBundleRequests assetBundleRequests )
		{
			// Type 1 gets prefix C and any other type M, with four zero-padded digits, so 23
			// becomes C0023 and the request is for MdlC0023.xab.
			if( m_resourcePath == null ) {
				if( m_type == 1 ) {
					//プレイヤー
					m_resourcePath = "C" + m_no.ToString("D4");
				} else {
					//モンスター
					m_resourcePath = "M" + m_no.ToString("D4");
				}
			}
			assetBundleRequests.Request( "Mdl" + m_resourcePath + ".xab", CharaModelLoadCB, true );
		}

		/// <summary>
		/// モデルプレハブ読み込みコールバック
		/// </summary>
		public void CharaModelLoadCB( AssetBundleRequest req )
		{
			// 正常に取得できた場合
			if ( req.HasError() == false )
			{
				for(int i=0;i<req.Response.Objects.Count;++i){
					GameObject temp = req.Response.Objects[i] as GameObject;
					// The first GameObject whose name equals the path and which carries a
					// CapsuleCollider wins; an errored request or no match leaves ModelBase null.
					if( temp != null && temp.name == m_resourcePath && temp.GetComponent<CapsuleCollider>() != null) {			//コライダを使ってチェックする...
						m_prefab								= temp;
						m_model_base							= CreateModelBase( m_prefab );
						m_model_base.SetActive(false); // 初期値はOFF

						break;
					}
				}
			}
		}

		/// <summary>
		/// モデルベースの生成
		/// </summary>
		ModelBase	CreateModelBase(GameObject prefab)
		{
			ModelBase modelBase = null;
			GameObject go	= Object.Instantiate( prefab, Vector3.zero,Quaternion.identity ) as GameObject;
			if( go ) {
				modelBase = go.AddComponent< ModelBase >();
				if( modelBase ) {
					modelBase.Model	= go;
				}
				else {
					Object.Destroy( go );
				}
			}

			return	modelBase;
		}

		public void	DontDestroyOnLoad()
		{
			Component.DontDestroyOnLoad( m_model_base );
		}

		public void	Release()
		{
			if( m_model_base != null ) {
				Object.Destroy ( m_model_base.Model );
			}
		}

	}
}
