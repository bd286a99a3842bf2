/*
 * Runs a timed tap-to-attack boss fight. Each touch start takes the boss table's attack power off
 * the boss, spawns a bullet image near the center and keeps the gun's attack animation playing.
 * Opening needs the boss id as the first argument; it loads HP, attack and timer length from the
 * boss table and starts a countdown tween on the timer image. Killing the boss stops the timer and
 * opens the fight-over panel with true, while a timeout first opens it with false; events from
 * that panel close this one or restart the countdown.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixberex;
using System;
using DG.Tweening;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;
using Spine.Unity;
using Spine;

namespace SydaTia.Game
{
    public class BossFightPanel : AbstractPanel, IInputObserver
    {
        [SerializeField] private RectTransform m_CenterPos;
        [SerializeField] private Image m_TimerImage;
        [SerializeField] private Image m_HpImage;
        [SerializeField] private Image m_BossIconImage;
        [SerializeField] private Image m_BossImage;
        [SerializeField] private Text m_BossHPValue;
        [SerializeField] protected SkeletonGraphic m_GunSkeletonGraphic;

        /// <summary>
        /// Cleared when the fight ends either way; OnPlayerAttack ignores taps while it is false.
        /// </summary>
        private bool m_IsFightEnabled = true;
        private bool m_IsBossDead;
        private int m_BossId;
        private int m_BossHp;
        private int m_BossTotalHp;
        private int m_PlayerAtk;
        /// <summary>
        /// Seconds of attack animation left; each tap resets it to 0.2 and Update counts it down.
        /// </summary>
        private float m_PlayAttackAnimTime;
        private float m_PlayAttackAnimDeltaTime = .2f;
        protected AnimationState m_GunAnimationState;
        /// <summary>
        /// Tracks the playing loop so SetAnimation runs only on transitions, not every frame.
        /// </summary>
        private GunState m_GunState;

        /// <summary>
        /// Every spawned bullet is kept here so OnClose can destroy it.
        /// </summary>
        private List<GameObject> m_BulletList = new List<GameObject>();

        public enum GunState
        {
            Idle,
            Attacking
        }

        #region[PanelInit]
        protected override void OnUIInit()
        {
            base.OnUIInit();
        }
        #endregion

        /// <summary>
        /// Taps closer together than 0.2 seconds keep the timer above zero, so the looping attack
        /// animation is never restarted; 0.2 seconds after the last tap the gun returns to idle.
        /// </summary>
        void Update()
        {
            if (m_PlayAttackAnimTime > 0)
            {
                m_PlayAttackAnimTime -= Time.deltaTime;

                if (m_GunState == GunState.Idle)
                {
                    m_GunState = GunState.Attacking;
                    PlayAnim("attack", true);
                }
            }
            else
            {
                if (m_GunState == GunState.Attacking)
                {
                    m_GunState = GunState.Idle;
                    PlayAnim("idle", true);
                }
            }
        }

        protected void PlayAnim(string name, bool loop)
        {
            m_GunAnimationState.SetAnimation(0, name, loop);
        }

        #region[Event]
        void OnBossFightOverPanelClosed(int key, params object[] param)
        {
            CloseSelfPanel();
        }

        void OnFightBossRestarted(int key, params object[] param)
        {
            Restart();
        }
        #endregion

        #region[PanelLifeCycle]
        protected override void OnPanelOpen(params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return;
            }

            m_BossId = (int)args[0];

            // Lets On_TouchStart receive taps; OnClose removes the observer.
            InputMgr.S.AddTouchObserver(this);

            RegisterEvent<EventID>(EventID.OnBossFightOverPanelClosed, OnBossFightOverPanelClosed);
            RegisterEvent<EventID>(EventID.OnFightBossRestart, OnFightBossRestarted);

            // RefreshValues refills the timer image before StartCountDown drains it, and it also
            // fetches the animation state that PlayAnim uses.
            RefreshValues();
            StartCountDown();
            LoadBossImage();
            SendEvent(EventID.OnFightBossStart);
        }

        private void LoadBossImage()
        {
            string bossIconResName = "BossFightIcon" + m_BossId;

            ResetImageRes(m_BossImage, bossIconResName);
            ResetImageRes(m_BossIconImage, bossIconResName);
        }

        /// <summary>
        /// Wraps the whole texture in a new sprite with a centered pivot, then recycles the loader.
        /// </summary>
        protected void ResetImageRes(Image image, string newRes)
        {
            ResLoader rl = ResLoader.Allocate("ImageLoader");
            Texture2D tex = rl.LoadSync(newRes) as Texture2D;
            image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            rl.Recycle2Cache();
        }

        protected override void OnClose()
        {
            base.OnClose();
            InputMgr.S.RemoveTouchObserver(this);

            // Iterates backwards so RemoveAt does not shift bullets not yet visited.
            for (int i = m_BulletList.Count - 1; i >= 0; i--)
            {
                Destroy(m_BulletList[i].gameObject);
                m_BulletList.RemoveAt(i);
            }

            // Pairs with OnFightBossStart sent at open.
            SendEvent(EventID.OnFightBossEnd);
        }
        #endregion

        private void RefreshValues()
        {
            m_IsFightEnabled = true;
            m_IsBossDead = false;
            m_BossHp = TDBossConfigTable.GetBossHP(m_BossId);
            m_BossTotalHp = m_BossHp;
            // Player attack power comes from the boss table for this boss.
            m_PlayerAtk = TDBossConfigTable.GetATKPower(m_BossId);

            m_GunAnimationState = m_GunSkeletonGraphic.AnimationState;
            m_GunState = GunState.Idle;
            m_PlayAttackAnimTime = 0;

            RefreshHpValue();

            m_HpImage.fillAmount = 1;
            m_TimerImage.fillAmount = 1;

            m_BulletList.Clear();
            Log.i("Boss hp is: " + m_BossHp + " player attack is: " + m_PlayerAtk);
        }

        private void RefreshHpValue()
        {
            m_BossHPValue.text = m_BossHp + "/" + m_BossTotalHp;
        }

        private void StartCountDown()
        {
            int totalTimeCountDown = TDBossConfigTable.GetATKTime(m_BossId);

            // Killing earlier tweens keeps an older countdown from also calling OnTimeOver.
            m_TimerImage.DOKill();
            m_TimerImage.DOFillAmount(0, totalTimeCountDown).OnComplete(() =>
            {
                OnTimeOver();
            });
        }

        /// <summary>
        /// Resets flags and the timer only; m_BossHp and the HP bar stay as they were, so the fight
        /// continues from the boss's remaining HP.
        /// </summary>
        private void Restart()
        {
            m_IsFightEnabled = true;
            m_IsBossDead = false;
            m_GunState = GunState.Idle;
            m_PlayAttackAnimTime = 0;

            m_TimerImage.fillAmount = 1;

            StartCountDown();
        }

        private void OnTimeOver()
        {
            // Keeps a late timeout from opening a losing over panel after a kill.
            if (m_IsBossDead)
            {
                return;
            }

            m_IsFightEnabled = false;

            UIMgr.S.OpenTopPanel(UIID.BossFightOverPanel, null, false, m_BossId);
        }

        /// <summary>
        /// A killing blow clamps HP to 0 and calls OnBossDead, and the bar, text and bullet still
        /// update for that tap; for example, 25 HP hit by 10 goes to 15, 5, then 0 on the third
        /// tap.
        /// </summary>
        private void OnPlayerAttack()
        {
            if (!m_IsFightEnabled)
            {
                return;
            }

            if (m_IsBossDead)
            {
                return;
            }

            m_PlayAttackAnimTime = m_PlayAttackAnimDeltaTime;
            m_BossHp -= m_PlayerAtk;

            if (m_BossHp <= 0)
            {
                m_BossHp = 0;
                OnBossDead();
            }

            m_HpImage.fillAmount = (float)m_BossHp / m_BossTotalHp;
            RefreshHpValue();

            SpawnBullet(GetBulletPos());
        }

        private void OnBossDead()
        {
            m_IsFightEnabled = false;
            m_IsBossDead = true;

            m_TimerImage.DOKill();

            UIMgr.S.OpenTopPanel(UIID.BossFightOverPanel, null, true, m_BossId);
        }

        /// <summary>
        /// Offsets the center by up to 200 units on each axis, so bullets land inside a 400 by 400
        /// square.
        /// </summary>
        private Vector3 GetBulletPos()
        {
            Vector3 basePos = m_CenterPos.anchoredPosition3D;
            float randomX = UnityEngine.Random.Range(-1, 1f);
            float randomY = UnityEngine.Random.Range(-1, 1f);
            Vector2 randomDir = new Vector2(randomX, randomY);
            Vector2 offset = randomDir * 200;

            return basePos + new Vector3(offset.x, offset.y, 0);
        }

        private void SpawnBullet(Vector3 pos)
        {
            // The int overload excludes its upper bound, so the result is 0 or 1, each equally
            // likely.
            int randomBulletImage = UnityEngine.Random.Range(0, 2);
            string randomBulletName = randomBulletImage == 0 ? "BulletImage1" : "BulletImage2";

            ResLoader rl = ResLoader.Allocate(randomBulletName);
            UnityEngine.Object bulletPrefab = rl.LoadSync(randomBulletName);

            if (bulletPrefab == null)
            {
                rl.Recycle2Cache();
                return;
            }

            GameObject bullet = Instantiate(bulletPrefab) as GameObject;
            bullet.transform.parent = this.transform;
            // Placement goes through anchoredPosition3D, so the bullet prefab needs a
            // RectTransform.
            RectTransform bulletRt = bullet.GetComponent<RectTransform>();

            bulletRt.localScale = new Vector3(1, 1, 1);
            bulletRt.localEulerAngles = Vector3.zero;

            bulletRt.anchoredPosition3D = pos;

            m_BulletList.Add(bullet);
            rl.Recycle2Cache();
        }

        #region[InputEvent]
        /// <summary>
        /// Only touch start attacks, so holding or dragging does not repeat it.
        /// </summary>
        public void On_TouchStart(Gesture gesture)
        {
            OnPlayerAttack();
        }

        public void On_TouchDown(Gesture gesture)
        {

        }

        public void On_TouchUp(Gesture gesture)
        {

        }

        public void On_Swipe(Gesture gesture)
        {

        }

        public void On_Drag(Gesture gesture, bool isTouchStartFromUI)
        {

        }

        public void On_LongTap(Gesture gesture)
        {

        }
        #endregion
    }
}
