/*
 * Declares five kinds of debug notice and four corner positions as plain enums with no behavior.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

using UnityEngine.UI;

namespace cynotor
{
    public enum DebugNoticeType
    {
        Log,
        Notice,
        Warning,
        Error,
        Exception,
    }
    public enum DebugNoticePosition
    {
        LeftUp,
        LeftDown,
        RightUp,
        RightDown,
    }
}
