/*
 * Sits on each spawned effect. Setting Scale multiplies the transform, particle sizes and speeds,
 * and trail widths and times. An effect counts as finished when nothing in its hierarchy has a
 * playing animation or a live particle system. m_startFlag makes it count as finished only after
 * it has been seen running at least once. With auto-destroy on, LateUpdate asks EffectManager to
 * destroy the effect once it has finished.
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class EffectModel : MonoBehaviour
	{
		// 有効化フラグ
		private	bool		m_startFlag;

		// 自動削除フラグ
		private	bool		m_autoDestoy;

		// 拡縮調整値
		private float		m_scale = 1.0f;

		// プロパティ
		public bool AutoDestroy
		{
			get{ return m_autoDestoy; }
			set{ m_autoDestoy = value; }
		}

		public float Scale
		{
			get{ return m_scale; }
			set
			{
				m_scale = value;
				ApplyScale();
			}
		}

		private void ApplyScale()
		{
			// The scale is applied to current values, so setting it twice compounds. For example,
			// 2 and then 2 again gives a local scale 4 times the original.
			if (m_scale != 1.0f)
			{
				transform.localScale *= m_scale;

				ParticleSystem[] psArray = gameObject.GetComponentsInChildren<ParticleSystem>();
				for (int i = 0; i < psArray.Length; ++i)
				{
					psArray[i].startSize *= m_scale;
					psArray[i].startSpeed *= m_scale;
				}

				TrailRenderer[] trArray = gameObject.GetComponentsInChildren<TrailRenderer>();
				for (int i = 0; i < trArray.Length; ++i)
				{
					trArray[i].startWidth *= m_scale;
					trArray[i].endWidth *= m_scale;
					// Trail time is multiplied by half the scale above 1 and by 1.5 times the
					// scale below it. For example, scale 2 gives ×1.0 and scale 0.5 gives ×0.75.
					trArray[i].time *= (m_scale > 1.0f) ? (m_scale * 0.5f) : (m_scale * 1.5f);
				}
			}
		}

		private void Awake()
		{
		}

		public bool IsTerminate()
		{
			if(CheckTerminate(this.gameObject) == true)
			{
				if(m_startFlag == true)		return true;
			}else{
				// 一回でも動いたかどうかのフラグ
				m_startFlag = true;
			}
			return false;
		}

		/// <summary>
		/// The search stops at a nesting depth of 128. Descendants below that depth are not
		/// examined and so count as finished.
		/// </summary>
		private bool CheckTerminate(GameObject obj, int nest = 0)
		{
			if(obj.animation && obj.animation.isPlaying)
			{
				return false;
			}

			if(obj.particleSystem && obj.particleSystem.IsAlive())
			{
				return false;
			}

			if(nest < 128)
			{
				for(int i=0;i<obj.transform.childCount;i++)
				{
					if(CheckTerminate(obj.transform.GetChild(i).gameObject, nest+1)==false)
					{
						return false;
					}
				}
			}

			return true;
		}

		private void LateUpdate()
		{
			if(m_autoDestoy)
			{
				if(CheckTerminate(this.gameObject) == true)
				{
					if(m_startFlag)
					{
						// 対象のオブジェクトが存在する時だけ
						EffectManager.Instance.DestroyEffect(this);
					}
				}else{
					// 一回でも動いたかどうかのフラグ
					m_startFlag = true;
				}
			}
		}

		public void SetLayer(int layer)
		{
			SetLayer(layer, this.transform, 0);
		}

		/// <summary>
		/// Uses the same depth cap of 128 as CheckTerminate, so deeper descendants keep their old
		/// layer.
		/// </summary>
		private void SetLayer(int layer, Transform trans, int nest)
		{
			trans.gameObject.layer = layer;
			if(nest < 128)
			{
				for(int i=0;i<trans.childCount;i++)
				{
					SetLayer(layer, trans.GetChild(i), nest+1);
				}
			}
		}
	}

}
