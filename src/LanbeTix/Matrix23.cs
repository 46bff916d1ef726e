using UnityEngine;

/// <summary>
/// 2x3 affine matrix of the 2D views, rows [_00 _01 _02] and [_10 _11 _12]: a point (x, y) maps to
/// (_00 x + _01 y + _02, _10 x + _11 y + _12). The indexer reads the six values row by row.
/// a * b means "a, then b": a child's local matrix times its parent's gives the child's
/// matrix on the screen.
/// </summary>
public class Matrix23 {
	public float _00, _01, _02;
	public float _10, _11, _12;

	/// <summary>
	/// diagonal on _00 and _11, everything else 0: 1 gives the identity, 0 the zero matrix.
	/// </summary>
	public Matrix23(float diagonal) {
		_00 = diagonal;
		_11 = diagonal;
	}

	public float this[int index] {
		get {
			switch (index) {
			case 0: return _00;
			case 1: return _01;
			case 2: return _02;
			case 3: return _10;
			case 4: return _11;
			case 5: return _12;
			}
			throw new System.IndexOutOfRangeException();
		}
		set {
			switch (index) {
			case 0: _00 = value; break;
			case 1: _01 = value; break;
			case 2: _02 = value; break;
			case 3: _10 = value; break;
			case 4: _11 = value; break;
			case 5: _12 = value; break;
			default: throw new System.IndexOutOfRangeException();
			}
		}
	}

	public void Identity() {
		_00 = 1f; _01 = 0f; _02 = 0f;
		_10 = 0f; _11 = 1f; _12 = 0f;
	}

	public void Copy(Matrix23 src) {
		_00 = src._00; _01 = src._01; _02 = src._02;
		_10 = src._10; _11 = src._11; _12 = src._12;
	}

	/// <summary>
	/// Applies scale, then rotation (degrees), then translation after what this matrix already
	/// does; after Identity() this is the view's local transform.
	/// </summary>
	public void TransRotScale(Vector2 pos, float rot, Vector2 scale) {
		double rad = rot * System.Math.PI / 180.0;
		float c = (float)System.Math.Cos(rad);
		float s = (float)System.Math.Sin(rad);
		Matrix23 local = new Matrix23(0f);
		local._00 = c * scale.x;
		local._01 = -s * scale.y;
		local._02 = pos.x;
		local._10 = s * scale.x;
		local._11 = c * scale.y;
		local._12 = pos.y;
		Copy(this * local);
	}

	/// <summary>
	/// Maps the point v through the whole matrix, translation included (so the origin gives the
	/// view's position on the screen).
	/// </summary>
	public Vector2 MultiplyVector(Vector2 v) {
		return new Vector2(_00 * v.x + _01 * v.y + _02, _10 * v.x + _11 * v.y + _12);
	}

	public static Matrix23 operator *(Matrix23 a, Matrix23 b) {
		// b applied after a: (b . a) in column-vector terms.
		Matrix23 r = new Matrix23(0f);
		r._00 = b._00 * a._00 + b._01 * a._10;
		r._01 = b._00 * a._01 + b._01 * a._11;
		r._02 = b._00 * a._02 + b._01 * a._12 + b._02;
		r._10 = b._10 * a._00 + b._11 * a._10;
		r._11 = b._10 * a._01 + b._11 * a._11;
		r._12 = b._10 * a._02 + b._11 * a._12 + b._12;
		return r;
	}

}
