//正確さに使うカウント

using UnityEngine;

namespace cynotor
{
	public class ExactlyCount : MonoBehaviour {

		/// <summary>
		/// Upper limit for the count; AddCount and SetCount both clamp to it.
		/// </summary>
		private const int MAX_PAGE = 1000;

		private int mCount;

		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public void AddCount()
		{
			mCount++;
			if (mCount > MAX_PAGE) 
			{
				mCount = MAX_PAGE;
			}
		}

		public int GetCount()
		{
			return mCount;
		}

		public void SetCount(int count)
		{
			mCount = count;
			if (mCount > MAX_PAGE) 
			{
				mCount = MAX_PAGE;
			}
		}
	}
}
