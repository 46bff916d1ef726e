/*
 * Wraps a model GameObject with helpers to search its hierarchy by name, hide it, read its
 * collider height and drive clips of its Animation component. Hiding moves the whole hierarchy to
 * layer 30 and stores the root's previous layer, and showing it again applies that stored layer.
 * The visible flag and the stored layer are shared: SetLayer while hidden only records the layer,
 * and SetVisible(true) applies it later.
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class ModelBase : MonoBehaviour 
	{
		protected GameObject m_model;

		int m_layer;
		bool m_visible = true;

		//------------------------------------------------
		// Public member.
		//

		//-------------------------------------------------
		// プロパティ

		// 本体のオブジェクトを取得、設定
		public GameObject Model
		{
			get { return m_model; }
			set { m_model = value; }
		}

		//--ノードを全体から探してくる
		public Transform FindNode( string name ) {
			// Searches from this component's own transform, not from m_model.
			return FindNode( transform, name, 0 );
		}

		//--ノードを探してくる
		Transform FindNode( Transform parent, string name, int nest )
		{
			// Checks the direct children first, then each child's subtree depth-first. Past a
			// depth of 128, only direct children are checked and the search goes no deeper.
			Transform node = parent.Find( name );
			if ( nest < 128 )
			{
				if ( !node )
				{
					for ( int i = 0; i < parent.childCount; ++i )
					{
						node = FindNode( parent.GetChild( i ), name, nest+1 );
						if ( node ) break;
					}
				}
			}
			return node;
		}

		//--表示フラグ取得
		public bool GetVisible()
		{
			return m_visible;
		}
		//--表示フラグ設定
		public void SetVisible( bool visible )
		{
			if ( m_visible != visible )
			{
				m_visible = visible;
				// With no model set, only the flag changes.
				if ( m_model )
				{
					if ( visible )
					{
						//--レイヤー戻す
						SetLayer( m_layer );
					} else {
						//--レイヤー変更
						m_layer = m_model.layer;
						// Only the root's layer is saved, so showing again gives every node that
						// one layer and any different child layers are not restored.
						SetLayer( 30, m_model.transform, 0 );
					}
				}
			}
		}

		//--レイヤー取得
		public int GetLayer()
		{
			return m_layer;
		}
		//--レイヤー設定
		public void SetLayer( int layer )
		{
			m_layer = layer;
			if ( m_visible )
			{
				// Needs m_model to be set whenever the model is visible.
				SetLayer( layer, m_model.transform, 0 );
			}
		}

		//--レイヤー設定処理
		void SetLayer( int layer, Transform trans, int nest )
		{
			trans.gameObject.layer = layer;
			if ( nest < 128 )
			{
				for ( int i = 0; i < trans.childCount; ++i )
				{
					SetLayer( layer, trans.GetChild( i ), nest+1 );
				} 				
			}
		}

		//--オブジェクトの座標取得
		public Vector3 WorldPosition
		{
			get { return m_model.transform.position; }
		}

		//--アクティブのON、OFF
		public virtual void SetActive( bool enable )
		{
			if ( m_model )
			{
				m_model.SetActive( enable );
			}
		}

		//--取得した当たり判定の高さ取得
		public float GetHeight()
		{
			CapsuleCollider collider = m_model.GetComponent<CapsuleCollider>();

			float height = -1;
			if ( collider != null ){
				// The capsule's top in local units times the root's local y scale. Example: center
				// y 0.5, height 2 and scale 1.5 give (0.5 + 1) × 1.5 = 2.25. Without a capsule
				// collider the result is -1.
				height = collider.center.y + collider.height * 0.5f;
				height *= m_model.transform.localScale.y;
			}

			return height;
		}

		//--アニメーション
		public bool PlayMotion( string name, bool loop = false )
		{
			if ( m_model == null ) return false;

			Animation animation = m_model.animation;
			if ( animation == null ) return false;

			AnimationClip clip = animation.GetClip( name );
			if ( clip != null )
			{
				// AlwaysAnimate keeps the clip advancing while the model is off screen. A
				// non-looping clip plays once.
				animation.cullingType = AnimationCullingType.AlwaysAnimate;
				animation.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
				return animation.Play( name );
			}
			return false;
		}

		public bool IsPlaying
		{
			get { 
				if ( m_model.animation == null ) return false;
				return m_model.animation.isPlaying;
			}
		}

		public float GetMotionTime( string name )
		{
			Animation animation = m_model.animation;
			if ( animation == null ) return -1;

			// A null or empty name falls back to the default clip. The method returns -1 when
			// there is no Animation component, no name or no matching state.
			if ( name == null || name == string.Empty )
			{
				if ( animation.clip != null )
				{
					name = animation.clip.name;
				}
			}

			if ( name == null || name == string.Empty ) return -1;

			AnimationState state = animation[name];
			if ( state != null )
			{
				return state.time;	
			}
			return -1;
		}

		/// <summary>
		/// Uses the same name fallback as GetMotionTime and does nothing when no state matches.
		/// </summary>
		public void SetMotionTime( string name, float time )
		{
			Animation animation = m_model.animation;
			if ( animation == null ) return;

			if ( name == null || name == string.Empty )
			{
				if ( animation.clip != null )
				{
					name = animation.clip.name;
				}
			}

			if ( name == null || name == string.Empty ) return;

			AnimationState state = animation[name];
			if ( state != null )
			{
				state.time = time;	
			}
		}

		/// <summary>
		/// Returns the clip length in seconds, or -1 when there is no Animation component, no name
		/// or no matching clip.
		/// </summary>
		public float GetMotionLength( string name )
		{
			Animation animation = m_model.animation;
			if ( animation == null ) return -1;

			if ( name == null || name == string.Empty )
			{
				if ( animation.clip != null )
				{
					name = animation.clip.name;
				}
			}

			if ( name == null || name == string.Empty ) return -1;

			AnimationClip clip = animation.GetClip( name );
			if ( clip == null ) return -1;

			return clip.length;
		}
	}
}
