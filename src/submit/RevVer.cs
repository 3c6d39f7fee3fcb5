using UnityEngine;

namespace submit{
public class RevVer : MonoBehaviour {

}
}
