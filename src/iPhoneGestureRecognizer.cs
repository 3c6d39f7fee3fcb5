using UnityEngine;

namespace cynotor
{
    /// <summary>
    /// Order of directions differs from what a clockwise sweep would give; index by name, not
    /// value.
    /// </summary>
    public enum FlickStatus
    {
        up,		//上
        left,	//左
        down,	//下
        right,	//右
        none,	//何も無し
    }
    /// <summary>
    /// disable means no touch this frame.
    /// </summary>
    public enum InputStatus
    {
        down,	//押した瞬間
        stay,	//押したまま
        up,	//離した瞬間
        disable,//何も無し
    }
    public enum GestureStatus
    {
        up,		//上
        left,	//左
        down,	//下
        right,	//右
        none,	//何も無し
    }
}
