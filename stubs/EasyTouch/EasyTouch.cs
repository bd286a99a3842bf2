// Stands in for EasyTouch (HedgehogTeam.EasyTouch): the Gesture data and the static touch events the game's input
// code subscribes to. There is no touch screen here: an event fires only when the host calls its Raise method.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public bool isOverGui;
    }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);
        public delegate void SwipeHandler(Gesture gesture);
        public delegate void DragHandler(Gesture gesture);
        public delegate void LongTapHandler(Gesture gesture);

        public static event TouchStartHandler On_TouchStart;
        public static event TouchDownHandler On_TouchDown;
        public static event TouchUpHandler On_TouchUp;
        public static event SwipeHandler On_Swipe;
        public static event DragHandler On_Drag;
        public static event LongTapHandler On_LongTap;

        /// <summary>Host calls: each fires its event once with the gesture given.</summary>
        public static void RaiseTouchStart(Gesture gesture) => On_TouchStart?.Invoke(gesture);
        public static void RaiseTouchDown(Gesture gesture) => On_TouchDown?.Invoke(gesture);
        public static void RaiseTouchUp(Gesture gesture) => On_TouchUp?.Invoke(gesture);
        public static void RaiseSwipe(Gesture gesture) => On_Swipe?.Invoke(gesture);
        public static void RaiseDrag(Gesture gesture) => On_Drag?.Invoke(gesture);
        public static void RaiseLongTap(Gesture gesture) => On_LongTap?.Invoke(gesture);
    }
}
