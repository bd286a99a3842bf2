/*
 * Lists four swipe directions plus None, the enum's zero default.
 */
using UnityEngine;

namespace DoozyUI.Gestures
{
    public enum SimpleSwipe { None, Left, Right, Up, Down }
}
