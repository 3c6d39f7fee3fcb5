using UnityEngine;

namespace cynotor
{
	/// <summary>
	/// Base for scene states, where subclasses set ThisState and override the enter and exit hooks.
	/// </summary>
	public class StateBase : MonoBehaviour {
		//ステート管理
		public enum eStateList{
			STATE_TITLE		= 0,
			STATE_ENDLESS	= 1,
		}

		protected eStateList ThisState;

		public virtual void OnEnterScene(){}
		public virtual void OnExitScene(){}

		protected virtual void Awake(){}
		// Use this for initialization
		void Start () {}
		
		// Update is called once per frame
		void Update () {}

		public void SetActive(bool isActive){
			// Turns the whole GameObject on or off, which also stops this component's Update.
			gameObject.SetActive(isActive);
		}

		//現在のステートを返す
		public eStateList GetKindState(){
			return ThisState;
		}
	}
}
