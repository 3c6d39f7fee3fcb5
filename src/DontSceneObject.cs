using UnityEngine;
namespace cynotor
{
	public class DontSceneObject : MonoBehaviour
	{

		// Use this for initialization
		void Awake()
		{
			// Keeps this GameObject across scene loads. Unity honours this only for root objects.
			DontDestroyOnLoad(gameObject);
		}

		// Update is called once per frame
		void Update()
		{

		}
	}
}
