using System;
using System.Collections;
using Ixberex;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Plays the UI effects by prefab name. Each effect lives on its own copy of the prefab, which
    /// is destroyed when the effect ends; the callback runs at that moment. Rewards handed to a
    /// callback are therefore granted only after the effect has played.
    /// </summary>
    public class EffectMgr : TMonoSingleton<EffectMgr>
    {
        /// <summary>
        /// Where the reward trails end: the coin, level and diamond counters of the main panel's
        /// top bar.
        /// </summary>
        public Vector3 moneyPos;
        public Vector3 expPos;
        public Vector3 diamondPos;

        private const float REWARD_TRAIL_TIME = 1f;

        private ResLoader m_ResLoader;

        public void Init()
        {
            m_ResLoader = ResLoader.Allocate("EffectLoader");
            moneyPos = new Vector3(-2.5f, 4.6f, 0);
            expPos = new Vector3(0, 4.6f, 0);
            diamondPos = new Vector3(2.5f, 4.6f, 0);
        }

        #region Public

        /// <summary>
        /// Plays an effect at a world position for duration seconds.
        /// </summary>
        public void ShowUIEffect(string effectName, Vector3 pos, float duration = 1f)
        {
            ShowUIEffectTrail(effectName, pos, pos, duration, null);
        }

        /// <summary>
        /// Plays an effect inside a panel, drawn at the panel's sorting order.
        /// </summary>
        public void ShowUIEffectInPanel(string effectName, Vector3 pos, float duration, Transform parent, int sortingOrder, Action callback = null)
        {
            ShowUIEffectInPanel(effectName, pos, pos, duration, parent, sortingOrder, callback);
        }

        /// <summary>
        /// A trail inside a panel, from startPos to endPos over duration seconds.
        /// </summary>
        public void ShowUIEffectInPanel(string effectName, Vector3 startPos, Vector3 endPos, float duration, Transform parent, int sortingOrder, Action callback)
        {
            GameObject effect = SpawnEffect(effectName, parent, startPos);
            SetSortingOrder(effect, sortingOrder);
            StartCoroutine(PlayEffect(effect, startPos, endPos, duration, callback));
        }

        /// <summary>
        /// A trail from startPos to endPos over duration seconds.
        /// </summary>
        public void ShowUIEffectTrail(string effectName, Vector3 startPos, Vector3 endPos, float duration, Action callback)
        {
            GameObject effect = SpawnEffect(effectName, transform, startPos);
            StartCoroutine(PlayEffect(effect, startPos, endPos, duration, callback));
        }

        /// <summary>
        /// The coin or diamond trail of a reward, flying to its counter in the top bar.
        /// </summary>
        public void ShowRewardTrailEffect(string effectName, Vector3 startPos, Vector3 endPos, Action callback)
        {
            ShowUIEffectTrail(effectName, startPos, endPos, REWARD_TRAIL_TIME, callback);
        }

        /// <summary>
        /// Plays animName once on the effect's skeleton; the callback runs when it completes.
        /// </summary>
        public void ShowSpineEffect(string effectName, string animName, Vector3 pos, Transform parent, Action callback = null, bool loop = false)
        {
            GameObject effect = SpawnEffect(effectName, parent, pos);
            SkeletonGraphic skeletonGraphic = effect.GetComponentInChildren<SkeletonGraphic>();
            TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, animName, loop);
            trackEntry.Complete += entry =>
            {
                if (loop)
                {
                    return;
                }
                Destroy(effect);
                if (callback != null)
                {
                    callback();
                }
            };
        }

        #endregion

        #region Private

        private GameObject SpawnEffect(string effectName, Transform parent, Vector3 pos)
        {
            GameObject prefab = m_ResLoader.LoadSync(effectName) as GameObject;
            GameObject effect = Instantiate(prefab);
            effect.transform.SetParent(parent);
            effect.transform.position = pos;
            effect.transform.localScale = Vector3.one;
            return effect;
        }

        /// <summary>
        /// Particle renderers take the sorting order so the effect draws at the panel's depth.
        /// </summary>
        private void SetSortingOrder(GameObject effect, int sortingOrder)
        {
            ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem p in particles)
            {
                p.GetComponent<Renderer>().sortingOrder = sortingOrder;
            }
        }

        /// <summary>
        /// Moves the effect from startPos to endPos over duration seconds of game time, then
        /// destroys it and runs the callback. The callback runs even if the effect's parent was
        /// closed in the meantime.
        /// </summary>
        private IEnumerator PlayEffect(GameObject effect, Vector3 startPos, Vector3 endPos, float duration, Action callback)
        {
            float time = 0;
            while (time < duration)
            {
                yield return null;
                time += Time.deltaTime;
                if (effect != null)
                {
                    effect.transform.position = startPos + (endPos - startPos) * Mathf.Min(time / duration, 1f);
                }
            }

            if (effect != null)
            {
                Destroy(effect);
            }
            if (callback != null)
            {
                callback();
            }
        }

        #endregion
    }
}
