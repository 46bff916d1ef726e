/*
 * Two small GUI helpers. FloatAnm moves a float toward a target by a fixed step on each Update
 * call, staying within bounds fixed at construction. SpinButton draws a decrement button, a value
 * box and an increment button in a row, and UpdateAndDraw clamps the integer to its range and
 * reports whether it changed.
 */
using LanbeTix;
using UnityEngine;

/// <summary>
/// 値のアニメーション
/// </summary>
public class FloatAnm
{
	private float	m_param;		// 現在の値（浮動小数点）
	private bool	m_anm;			// アニメーション中フラグ
	private float	m_min;			// 最小値
	private float	m_max;			// 最大値
	private float	m_target;		// アニメーション目標値
	/// <summary>
	/// Per-Update increment, set by Start as (target − current) / frames; its sign tells Update
	/// which way to check for arrival.
	/// </summary>
	private float	m_step;			// アニメーションステップ量/frame

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="param">初期値</param>
	/// <param name="min">最小値</param>
	/// <param name="max">最大値</param>
	public FloatAnm( float param, float min, float max )
	{
		m_anm		= false;
		m_param		= param;
		m_min		= min;
		m_max		= max;
		// Target starts equal to the value, so Skip and Update do nothing until Start is called.
		m_target	= param;
		m_step		= 0.0f;
	}

	/// <summary>
	/// 現在の値（浮動小数点）
	/// </summary>
	public float param{
		 get{ return m_param; }
	}

	/// <summary>
	/// アニメーション中かどうか
	/// </summary>
	public bool IsAnm{
		get{ return m_anm; }
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// Meant to be called once per frame; while animating, it adds the step and snaps to the
		// target once the target is reached or passed. For example, 0 to 10 over 4 frames gives a
		// step of 2.5, and the fourth Update lands exactly on 10 and stops.
		if( m_anm )
		{
			m_param += m_step;
			if( m_step > 0.0f )
			{
				if( m_param >= m_target )
				{
					m_param = m_target;
					m_anm	= false;
				}
			}
			else if( m_step < 0.0f )
			{
				if( m_param <= m_target )
				{
					m_param = m_target;
					m_anm	= false;
				}
			}
			else
			{
				// A zero step, as when the target equals the current value, ends the animation on
				// the first Update.
				m_anm = false;
			}
		}
	}

	/// <summary>
	/// アニメーションの開始
	/// </summary>
	/// <param name="target">目標値</param>
	/// <param name="frame">何フレームで移動するか</param>
	public void Start( float target, int frame )
	{
		// 範囲外は無効
		if( target < m_min ) { return; }
		// The bounds are inclusive; an out-of-range target or a negative frame count is ignored
		// without changing any running animation.
		if( target > m_max ) { return; }
		if( frame < 0 ) { return; }

		// Zero frames jumps to the target at once, with no animation.
		if( frame == 0 )
		{
			m_anm		= false;
			m_param		= target;
			m_target	= target;
			m_step		= 0.0f;
		}
		else
		{
			m_anm		= true;
			m_target	= target;
			// The step is measured from the current value, so calling Start mid-animation
			// continues smoothly from where the value is now.
			m_step		= (target - m_param) / frame;
		}
	}

	/// <summary>
	/// アニメーションのスキップ（目標値へ瞬時に移行する。アニメーションは強制的に停止する。）
	/// </summary>
	public void Skip()
	{
		// 非アニメーション中ならスキップしない。
		if( !m_anm ) { return; }

		// Jumps to the target only while animating; when idle the value already equals the last
		// target.
		m_param = m_target;
		m_anm	= false;
	}
}

/// <summary>
/// Spin ボタンのテスト.
/// </summary>
class SpinButton
{
	//指定する値.
	private int m_values;
	//最小値.
	private int m_v_min;
	//最大値.
	private int m_v_max;

	//ボタンの中心.
	private float m_btn_w_center;
	/// <summary>
	/// Despite the name, this holds the top edge of the middle box: h_center − h_size/2.
	/// </summary>
	private float m_btn_h_center;
	//ボタン.
	private Rect m_dec_btn_rect;
	/// <summary>
	/// All three rects share one size and lie side by side.
	/// </summary>
	private Rect m_inc_btn_rect;
	//値を表示するボックス.
	private Rect m_values_box_rect;

	public SpinButton( int value, int min, int max,
		float w_center, float h_center,
		float w_size, float h_size )
	{
		m_values = value;
		m_v_min = min;
		m_v_max = max;

		// Left edge of the value box. For example, w_center 100 and w_size 40 give 80, so the
		// decrement button spans 40–80, the box 80–120 and the increment button 120–160.
		m_btn_w_center = w_center - (w_size/2.0f);
		m_btn_h_center = h_center - (h_size/2.0f);
		m_dec_btn_rect = new Rect(
			m_btn_w_center - w_size,
			m_btn_h_center,
			w_size, h_size );
		m_values_box_rect = new Rect(
			m_btn_w_center,
			m_btn_h_center,
			w_size, h_size );
		m_inc_btn_rect = new Rect(
			m_btn_w_center + w_size,
			m_btn_h_center,
			w_size, h_size );
	}

	/// <summary>
	/// Integer overload with the same layout; dividing by 2.0f keeps the half pixel of odd sizes,
	/// so size 41 gives an offset of 20.5.
	/// </summary>
	public SpinButton( int value, int min, int max,
		int w_center, int h_center,
		int w_size, int h_size )
	{
		m_values = value;
		m_v_min = min;
		m_v_max = max;

		m_btn_w_center = w_center - (w_size/2.0f);
		m_btn_h_center = h_center - (h_size/2.0f);
		m_dec_btn_rect = new Rect(
			m_btn_w_center - w_size,
			m_btn_h_center,
			w_size, h_size );
		m_values_box_rect = new Rect(
			m_btn_w_center,
			m_btn_h_center,
			w_size, h_size );
		m_inc_btn_rect = new Rect(
			m_btn_w_center + w_size,
			m_btn_h_center,
			w_size, h_size );
	}

	/// <summary>
	/// 現在の値.
	/// </summary>
	public int value{
		 get{ return m_values; }
	}

	/// <summary>
	/// 最小値.
	/// </summary>
	public int min_value{
		// A new minimum or maximum is not applied to the current value until the next
		// UpdateAndDraw clamps it.
		set { m_v_min = value; }
	}

	/// <summary>
	/// 最大値.
	/// </summary>
	public int max_value{
		set { m_v_max = value; }
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	public bool UpdateAndDraw()
	{
		// Kept to report whether the value changed this pass; pressing both buttons in one pass
		// cancels out and returns false.
		var old = m_values;
		//デクリメントボタン.
		if ( ScaleGUI.Button( m_dec_btn_rect, "<<" ) )
		{//マイナスボタン.
			--m_values;
		}

		//インクリメントボタン.
		if ( ScaleGUI.Button( m_inc_btn_rect, ">>" ) )
		{//プラスボタン.
			++m_values;
		}

		//最小値と最大値の処理
		if ( m_values < m_v_min )
		{
			m_values = m_v_min;
		}
		if ( m_values > m_v_max )
		{
			m_values = m_v_max;
		}
		//表示する値.
		ScaleGUI.Box ( m_values_box_rect, m_values.ToString () );
		//変更されたかを返す.
		return (old != m_values);
	}
}
