/*
 * Shows a string as a row of sprite glyphs, with one child SpriteRenderer object per character.
 * Awake turns the serialized key and sprite pairs into a dictionary and draws mNumber. Each
 * SetNumber call pads or trims the text, places the row according to the pivot, grows or shrinks
 * the pool of child objects to match the text length, and assigns each character's sprite. The int
 * and float overloads format the number with mFormat first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace cynotor
{
	public class SpriteNumberDisplay : MonoBehaviour
	{
		[System.Serializable]
		public class SpriteSet
		{
			public string Key;
			public Sprite Value;

			public SpriteSet()
			{
				Key = string.Empty;
				Value = null;
			}
		}

		public enum Pivot
		{
			Left,
			Center,
			Right
		}

		[Header("文字間")]
		[SerializeField]
		private float mMargin;

		[Header("文字数を指定する")]
		[SerializeField]
		private bool mIsForceLength;									// 強制で表示幅を指定するかどうか

		[SerializeField]
		[Header("制限文字数")]
		private int mForceLength;										// 強制で指定する幅

		[Header("表示文字列")]
		[SerializeField]
		private string mNumber = "0";									// 表示する文字列

		[SerializeField]
		[Header("ピボット")]
		private Pivot mPivot = Pivot.Center;							// 文字の原点

		[Header("大きさ")]
		[SerializeField]
		private float mScale = 1f;										// 文字の大きさ

		[SerializeField]
		[Header("書式指定")]
		private string mFormat = string.Empty;							// 書式指定(null対策)

		[Header("文字データと対応するスプライトデータ")]
		[SerializeField]
		private SpriteSet[] mSprite = new SpriteSet[10];				// 文字列と対応画像

		private Dictionary<string, Sprite> mSpriteDictionary				// SpriteSetの連想配列化
			= new Dictionary<string, Sprite>();

		private List<GameObject> mObject = new List<GameObject>();		// 文字を表示するGameobject

		private void Awake()
		{
			foreach (SpriteSet set in mSprite)
			{
				// Dictionary.Add throws on a repeated key, so each Key in mSprite must be unique.
				mSpriteDictionary.Add(set.Key, set.Value);
			}

			// 数字セット
			SetNumber(mNumber);
		}

		private void Update()
		{
		}

		/// <summary>
		/// 数字のセット
		/// </summary>
		public void SetNumber(string num)
		{
			// 必要分補う
			if (mIsForceLength)
			{
				// A forced length trims from the end and pads on the left with spaces: with length
				// 3, 12345 becomes 123, and 7 becomes two spaces followed by 7.
				while (mForceLength < num.Length)
				{
					num = num.Remove(num.Length - 1, 1);
				}

				while (mForceLength > num.Length)
				{
					num = " " + num;
				}
			}

			// 座標計算
			Vector3 wLocalPos = Vector3.zero;
			Vector3 wEularAngels = transform.eulerAngles;
			float wMargin = mMargin * mScale;
			// Digits are spaced mMargin times mScale apart; with 3 digits and a spacing of 1,
			// Center places them at -1, 0 and 1, Right at -2.5, -1.5 and -0.5, and Left at 0.5,
			// 1.5 and 2.5.
			switch (mPivot)
			{
				case Pivot.Right:
					wLocalPos.x -= wMargin * (num.Length - 1) + (wMargin * 0.5f);
					break;

				case Pivot.Center:
					wLocalPos.x -= wMargin * (num.Length - 1) * 0.5f;
					break;

				case Pivot.Left:
					wLocalPos.x += wMargin * 0.5f;
					break;
			}

			// Objectを必要分作り直す
			while (mObject.Count > num.Length)
			{
				int wLast = mObject.Count - 1;
				Destroy(mObject[wLast]);
				mObject.RemoveAt(wLast);
			}
			// Existing children are reused and only the shortfall is created, so repeated calls
			// with the same length create no new objects.
			while (mObject.Count < num.Length)
			{
				GameObject wObj = new GameObject("digit");
				wObj.transform.parent = transform;
				wObj.AddComponent<SpriteRenderer>();
				mObject.Add(wObj);
			}

			// Objectにテクスチャ適用
			for (int i = 0, wCnt = num.Length; i < wCnt; i++)
			{
				//適用と削除
				mObject[i].GetComponent<SpriteRenderer>().sprite
					= mSpriteDictionary.ContainsKey(num.Substring(0, 1))	// あればキャッシュ、無ければnull代入
					? mSpriteDictionary[num.Substring(0, 1)] : null;

				// The string is consumed one character at a time, so its leading character always
				// belongs to index i; a character with no key, such as a padding space, gets no
				// sprite.
				num = num.Remove(0, 1);

				// Transform系を設定
				mObject[i].transform.localPosition = wLocalPos;
				mObject[i].transform.eulerAngles = wEularAngels;
				mObject[i].transform.localScale = Vector3.one * mScale;

				wLocalPos.x += wMargin;
			}
		}

		/// <summary>
		/// 数字のセット
		/// </summary>
		public void SetNumber(int num)
		{
			SetNumber(num.ToString(mFormat));
		}

		/// <summary>
		/// 数字のセット
		/// </summary>
		public void SetNumber(float num)
		{
			SetNumber(num.ToString(mFormat));
		}
	}
}
