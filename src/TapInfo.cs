/*
 * Holds one touch's position and finger ID; they start at InputManager's default position and
 * disabled ID.
 */
using UnityEngine;

namespace cynotor {
    /// <summary>
    /// タップした指に付与するID
    /// </summary>
    public class TapInfo {
        public Vector2 position; // タップした座標
        public int fingerID;     // 識別ID

        public TapInfo() {
            position = InputManager.DEFAULT_POSITION;
            fingerID = InputManager.DISABLE_ID;
        }
    }
}
