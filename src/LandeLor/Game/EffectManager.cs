/*
 * A scene singleton, found lazily through an object named "EffectManager", that owns spawned
 * effects as its children. CreateEffect instantiates a prefab, attaches an EffectModel carrying
 * the scale and auto-destroy settings, and sets the layer on the whole hierarchy. Dispose clears
 * the cached reference so the next access searches the scene again.
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class EffectManager : MonoBehaviour
	{
		// インスタンス
		static private EffectManager m_instance = null;

		/*
		 * プロパティ
		 */
		static public EffectManager Instance
		{
			get
			{
				// The reference is cached only once found. While the object is missing, every
				// access repeats the search and returns null.
				if(m_instance == null)
				{
					GameObject go = GameObject.Find("EffectManager");
					if(go != null)
					{
						m_instance = go.GetComponent<EffectManager>();
					}
				}

				return m_instance;
			}
		}

		static public void Dispose()
		{
			m_instance = null;
		}

		public EffectModel CreateEffect(GameObject prefab, Vector3 pos, Quaternion rot, float scale = 1.0f, bool autoDestroy = false)
		{
			EffectModel effect = null;
			GameObject goEffect = GameObject.Instantiate(prefab, pos, rot) as GameObject;
			if(goEffect != null)
			{
				effect = goEffect.AddComponent<EffectModel>();
				if(effect != null)
				{
					effect.AutoDestroy = autoDestroy;
					effect.Scale = scale;
				}
				goEffect.transform.parent = this.gameObject.transform;

				// The layer is applied recursively to the instance and its descendants, down to a
				// depth of 128.
				effect.SetLayer(21);
			}

			return effect;
		}

		public void DestroyEffect(EffectModel effect)
		{
			GameObject.Destroy(effect.gameObject);
		}

		public void DestroyAllEffect()
		{
			int childCount = this.gameObject.transform.childCount;

			// The loop walks backwards because DestroyImmediate removes each child at once, which
			// would shift the indices of the children after it.
			for(int n = childCount - 1; n >= 0; --n)
			{
				GameObject goEffect = this.gameObject.transform.GetChild(n).gameObject;
				if(goEffect != null)
				{
					GameObject.DestroyImmediate(goEffect);
				}
			}
		}
	}
}
