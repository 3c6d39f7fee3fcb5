/*
 * Fits a piecewise cubic through a list of points and samples it with a parameter from 0 to 1.
 * Init stores the points as a and solves for the c coefficients, with c zero at both ends, by
 * forward elimination and back substitution. It then derives b and d for each segment.
 * CalcPosition evaluates segment i as a + b·t + c·t² + d·t³.
 */
using UnityEngine;

//3次エルミットスプライン
namespace cynotor
{
	public class Spline
	{
		Vector3[] a;
		Vector3[] b;
		Vector3[] c;
		Vector3[] d;

		int length;

		public Spline(Vector3[] position)
		{
			Init(position);
		}

		public void Init(Vector3[] position)
		{
			length = position.Length;

			Vector3[] w = new Vector3[length];			// 内部処理で使う補間用の配列

			a = new Vector3[length];
			b = new Vector3[length];
			c = new Vector3[length];
			d = new Vector3[length];


			for (int i = 0; i < length; i++)
			{
				a[i] = position[i];
			}

			c[0] = c[length - 1] = Vector3.zero;

			for (int i = 1; i < length - 1; i++)
			{
				c[i] = 3.0f * (a[i - 1] - 2.0f * a[i] + a[i + 1]);
			}

			w[0] = Vector3.zero;

			for (int i = 1; i < length - 1; i++)
			{
				Vector3 pivot = Vector3.one * 4.0f - w[i - 1];
				c[i] = VectorDivision(c[i] - c[i - 1], pivot);
				w[i] = VectorDivision(Vector3.one, pivot);
			}

			for (int i = length - 2; i > 0; i--)
			{
				c[i] = c[i] - Vector3.Scale(c[i + 1], w[i]);
			}

			// Zeroing the last point's b, c and d makes t = 1 return exactly the last point.
			b[length - 1] = d[length - 1] = Vector3.zero;

			for (int i = 0; i < length - 1; i++)
			{
				d[i] = VectorDivision(c[i + 1] - c[i], Vector3.one * 3.0f);
				b[i] = a[i + 1] - a[i] - c[i] - d[i];
			}
		}

		/// <summary>
		/// tに対応する曲線上の位置を返す.
		/// </summary>
		public Vector3 CalcPosition(float t)
		{
			// 曲線上の現在位置を再計算
			t *= length - 1;

			// tの整数部分を取得  経過距離(t)を現在位置に入力すると、現在位置の位置を返す。
			int segment = Mathf.FloorToInt(t);
			// For example, 5 points and t = 0.6 give 2.4, which is segment 2 at local 0.4. Values
			// past 1 return the last point, and values below 0 extrapolate along segment 0.
			if (segment < 0)
			{
				segment = 0;
			}
			else if (segment > length - 1)
			{
				segment = length - 1;
			}

			// tの小数部分を取得
			t -= segment;

			return a[segment] + (b[segment] + (c[segment] + d[segment] * t) * t) * t;
		}

		/// <summary>
		/// ベクトルの除算.
		/// </summary>
		private Vector3 VectorDivision(Vector3 numer, Vector3 denom)
		{
			Vector3 value = Vector3.zero;

			//0除算対策.
			if (denom.x != 0.0f)
			{
				value.x = numer.x / denom.x;
			}

			if (denom.y != 0.0f)
			{
				value.y = numer.y / denom.y;
			}

			if (denom.z != 0.0f)
			{
				value.z = numer.z / denom.z;
			}

			return value;
		}

	}
}
