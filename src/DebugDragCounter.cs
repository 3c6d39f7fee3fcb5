using UnityEngine;

namespace cynotor
{
    /// <summary>
    /// Holds no logic; every Unity callback is empty.
    /// </summary>
    public class DebugDragCounter : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnGUI()
        {

        }
    }
}
