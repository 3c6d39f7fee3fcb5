using UnityEngine;

namespace cynotor
{
	public class EffectAutoStop : MonoBehaviour {
		
		public float StopTime;
		private float StopCnt;
		
		// Use this for initialization
		void Start () {
			StopCnt = 0;
		}
		
		// Update is called once per frame
		void Update () {
			StopCnt += Time.deltaTime;
			
			// The object is destroyed on the first frame whose elapsed time is past StopTime.
			if( StopCnt > StopTime )
			{
				Destroy( this.gameObject );
			}
		}
	}
}
