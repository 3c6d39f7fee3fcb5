using UnityEngine;

namespace cynotor
{
	/// <summary>
	/// リザルトシーンのマネージャー
	/// </summary>
    public class Result : MonoBehaviour
    {
		/// <summary>初期化</summary>
		void Start()
        {

        }

		/// <summary>更新</summary>
		void Update()
        {

        }
    }
}
