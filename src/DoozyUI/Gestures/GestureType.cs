/*
 * Names three gesture kinds: a tap, a long tap, and a swipe.
 */
using UnityEngine;

namespace DoozyUI.Gestures
{
    public enum GestureType { Tap, LongTap, Swipe }
}
