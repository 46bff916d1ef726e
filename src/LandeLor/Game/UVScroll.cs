/*
 * Scrolls the main texture of this object's material by m_speedU and m_speedV UV units per second,
 * wrapping the offset each frame.
 */
using UnityEngine;
using LandeLor.Core;

namespace LandeLor.Game
{
	public class UVScroll : MonoBehaviour
	{
		//UVスクロールを行うスピードを定義します。
		public float m_speedU =   0.0f;
		public float m_speedV = 0.0f;

		// あとで代入に使用します。
		private Vector2 m_uvOffset = new Vector2(0.0f, 0.0f);

		/// <summary>
		/// 実行
		/// </summary>
		void Update ()
		{
			//引数分UVをスクロールをさせる座標を計算させる。
			m_uvOffset.x += m_speedU * Time.deltaTime;
			m_uvOffset.y += m_speedV * Time.deltaTime;

			//上記で計算させた計算結果を小数点以下の値に変換
			m_uvOffset.x -= (int)m_uvOffset.x;
			// The cast truncates toward zero, so 1.3 becomes 0.3 and -1.3 becomes -0.3.
			m_uvOffset.y -= (int)m_uvOffset.y;

			//Material.SetTextureOffsetで スクロールさせたいテクスチャの座標を移動させる。
			renderer.material.SetTextureOffset("_MainTex", m_uvOffset);
		}
	}

}
