using System;
using System.Collections;
using UnityEngine;

namespace Ixberex
{
    public static class UnityExtension
    {
        /// <summary>
        /// The transform as the RectTransform of a UI object.
        /// </summary>
        public static RectTransform rectTransform(this Transform transform)
        {
            return transform as RectTransform;
        }

        /// <summary>
        /// Runs callback after delay seconds of scaled time, on a coroutine of this behaviour (so it
        /// is dropped if its GameObject is destroyed or deactivated first). A delay of 0 runs it on a
        /// later frame, never inside this call.
        /// </summary>
        public static void CallWithDelay(this MonoBehaviour mono, Action callback, float delay = 0f)
        {
            mono.StartCoroutine(DelayCall(callback, delay));
        }

        private static IEnumerator DelayCall(Action callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback();
        }
    }
}

namespace Ixberex.Extension
{
    // Extension namespace imported by the game's views; the extensions they use live in Ixberex.
}

namespace IxberexExtension
{
    // Extension namespace imported by the game's views; the extensions they use live in Ixberex.
}
