/*
 * Runs a two-phase boss battle. In the choosing phase, each successful turntable pick adds one
 * user attack; then the user's and the boss's groups of fellows attack in turn. Opening needs the
 * boss id as the first argument: it loads stats, lays out twenty fellows per side and slides the
 * choose area in before the turntable and a 100-second timer start. A timeout or a missed pick
 * starts the battle. Attack-complete events lower HP and kill fellows in proportion to the HP
 * left, and the panel closes when an attack ends with either side at zero HP.
 */
using System;
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class BossBattlePanel : AbstractAnimPanel
	{
		[SerializeField] private Button m_ChooseButton;
		[SerializeField] private Image m_TimerImage;
		[SerializeField] private Slider m_TimeRecorderSlider;
		[SerializeField] private Turntable m_Turntabele;

		[Header("Top")]
		[SerializeField] private Image m_UserIcon;
		[SerializeField] private Image m_BossIcon;
		[SerializeField] private Text UserAtk;
		[SerializeField] private Text BossAtk;
		[SerializeField] private Text m_UserHp;
		[SerializeField] private Text m_BossHp;
		[SerializeField] private Image m_UserHpImage;
		[SerializeField] private Image m_BossHpImage;

		#region 中间小怪

		[Header("MiddleBoss")]
		[SerializeField] private Transform m_BossStartFirstPos;
		[SerializeField] private Transform m_BossStartSecondPos;

		[SerializeField] private Transform m_BossEndFirstPos;
		[SerializeField] private Transform m_BossEndSecondPos;

		[SerializeField] private BossRoot m_BossRoot;

		#endregion

		[Header("MiddleBoss")]
		[SerializeField] private Transform m_UserStartFirstPos;
		[SerializeField] private Transform m_UserStartSecondPos;

		[SerializeField] private Transform m_UserEndFirstPos;
		[SerializeField] private Transform m_UserEndSecondPos;

		[SerializeField] private UserRoot m_UserRoot;

		private TDBossConfig m_BossConfig;

		[SerializeField] private Transform m_RookiePrefab;
		[SerializeField] private Transform m_ChooseRoot;
		[SerializeField] private Text m_AtkCountText;

		/// <summary>
		/// Stays -1 until OnPanelOpen reads a boss id; DoTurntableRotate checks for it.
		/// </summary>
		private int m_BossID = -1;
		/// <summary>
		/// Attacks the user earns while choosing; it becomes the user root's atkCount when the
		/// battle starts.
		/// </summary>
		private int m_AtKCount;

		private int m_CurrentBossHP;
		private int m_CurrentUserHP;

		/// <summary>
		/// Denominators for the HP bar fill ratios.
		/// </summary>
		private int m_MaxBossHP;
		private int m_MaxUserHP;

		private TDBossConfigTable.WheelData m_WheelData;

		#region Life Cycle

		protected override void OnPanelOpen(params object[] args)
		{
			// Without a boss id nothing is registered or built.
			if (args == null || args.Length == 0)
			{
				return;
			}

			// The first argument must be a boxed int, or this cast throws.
			m_BossID = (int) args[0];

			RegisterEvent<EventID>(
				EventID.OnBossAtkComplete, OnBossAtkComplete);

			RegisterEvent<EventID>(
				EventID.OnUserAtkComplete, OnUserAtkComplete);

			// RefreshValue must run before InitUI, which reads m_BossConfig and the HP fields it
			// sets.
			RefreshValue();
			InitUI();

			// If the loader is null, the serialized m_RookiePrefab is kept and the arrange calls
			// below instantiate from it.
			var resLoader = ResLoader.Allocate("Fellow");

			if (resLoader != null)
			{
				m_RookiePrefab = resLoader.LoadSync("Fellow") as Transform;
			}

			// Each call places 10 rows in two columns, so each side gets 20 fellows, the same 20
			// the damage handlers scale survivors to.
			ArrangeUserRookie(10);
			ArrangeBossRookie(10);
			// The turntable and the choosing timer start only after the choose area finishes its
			// one-second slide.
			m_ChooseRoot.DOLocalMoveY(-70.57f, 1f).OnComplete(() =>
			{
				m_Turntabele.Init(m_BossID, this);
				RunChooseProcess();
			});

			m_WheelData = TDBossConfigTable.GetWheelData(m_BossID);
		}

		private void RefreshValue()
		{
			m_BossConfig = TDBossConfigTable.GetData(m_BossID);
			m_UserHpImage.fillAmount = 1;
			m_BossHpImage.fillAmount = 1;
			// User HP comes from the level table and boss HP from the boss config, so every open
			// starts at full HP with zero earned attacks.
			m_MaxUserHP = m_CurrentUserHP = TDLevelConfigTable.GetCurrentPlayerHp();
			m_MaxBossHP = m_CurrentBossHP = m_BossConfig.hp;
			m_AtKCount = 0;
		}

		private void InitUI()
		{
			UserAtk.text = TDLevelConfigTable.GetCurrentPlayerATK().ToString();
			BossAtk.text = m_BossConfig.atk.ToString();
			m_UserHp.text = m_CurrentUserHP.ToString();
			m_BossHp.text = m_CurrentBossHP.ToString();
			m_AtkCountText.text = String.Empty;
		}

		private void RunChooseProcess()
		{
			// The timer image drains over 100 seconds; if it empties first, the turntable stops
			// and the battle starts with whatever attacks were earned.
			m_TimerImage.fillAmount = 1f;
			m_TimerImage.DOFillAmount(0, 100f).OnComplete(() =>
			{
				if (m_Turntabele != null)
				{
					m_Turntabele.StopRotate();
				}

				StartBattleProcess();
			});
		}

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_ChooseButton.onClick.AddListener(OnChooseButtonClick);
		}

		private void OnBossAtkComplete(int key, params object[] param)
		{
			// The upper bound of current HP keeps HP from rising, and 0 keeps it from going
			// negative; for example, 30 HP hit by 50 becomes 0.
			m_CurrentUserHP = Mathf.Clamp(
				m_CurrentUserHP - TDBossConfigTable.GetBossATK(m_BossID),
				0, m_CurrentUserHP);
			UpdateHpView();

			// For example, 60 of 200 HP tweens the bar to 0.3 over 0.3 seconds.
			float fillAmount = (float) m_CurrentUserHP / m_MaxUserHP;
			m_UserHpImage.DOFillAmount(fillAmount, 0.3f);

			// Deaths are computed after HP is updated, since they scale with the new value.
			OnBossApplyDamage();
		}

		private void OnUserAtkComplete(int key, params object[] param)
		{
			m_CurrentBossHP = Mathf.Clamp(
				m_CurrentBossHP - TDLevelConfigTable.GetCurrentPlayerATK(),
				0, m_CurrentBossHP);
			UpdateHpView();

			float fillAmount = (float) m_CurrentBossHP / m_MaxBossHP;
			m_BossHpImage.DOFillAmount(fillAmount, 0.3f);

			OnUserApplyDamage();
		}

		private void UpdateHpView()
		{
			m_UserHp.text = m_CurrentUserHP.ToString();
			m_BossHp.text = m_CurrentBossHP.ToString();
		}

		#endregion

		#region Action

		/// <summary>
		/// A hit earns another attack and choosing goes on; a miss ends choosing at once.
		/// </summary>
		private void OnChooseButtonClick()
		{
			if (m_Turntabele != null)
			{
				if (m_Turntabele.CheckCurrentSelect())
				{
					DoSelect(true);
				}
				else
				{
					DoSelect(false);
				}
			}
		}

		#endregion

		#region Rookie

		/// <summary>
		/// Starts a fresh list, then spaces rows evenly from the start marker down to the end
		/// marker; with start y 100, end y -80 and count 10, the step is 20, so rows sit at 100,
		/// 80, ..., -80.
		/// </summary>
		private void ArrangeBossRookie(int count)
		{
			m_BossFellowList = new System.Collections.Generic.List<BossFellow>();

			float dtY =
				(m_BossStartFirstPos.localPosition - m_BossEndFirstPos.localPosition).y /
				(count - 1);

			float dtYSecond =
				(m_BossStartSecondPos.localPosition -
				 m_BossEndSecondPos.localPosition).y / (count - 1);

			for (int i = 0; i < count; i++)
			{
				AllocateRookie(
					false, true,
					m_BossStartFirstPos.localPosition - Vector3.up * dtY * i);

				AllocateRookie(
					false, false,
					m_BossStartSecondPos.localPosition -
					Vector3.up * dtYSecond * i);
			}

			m_BossRoot.DoIdleProcess();
		}

		private void ArrangeUserRookie(int count)
		{
			m_UserFellowList = new System.Collections.Generic.List<UserFellow>();

			float dtY =
				(m_UserStartFirstPos.localPosition - m_UserEndFirstPos.localPosition).y / (count - 1);

			float dtYSecond =
				(m_UserStartSecondPos.localPosition -
				 m_UserEndSecondPos.localPosition).y / (count - 1);

			for (int i = 0; i < count; i++)
			{
				AllocateRookie(
					true, true,
					m_UserStartFirstPos.localPosition - Vector3.up * dtY * i);

				AllocateRookie(
					true, false,
					m_UserStartSecondPos.localPosition -
					Vector3.up * dtYSecond * i);
			}

			m_UserRoot.DoIdleProcess();
		}

		#endregion

		#region Action

		/// <summary>
		/// Parents the new fellow under its side's root and records it in that side's list, which
		/// the damage handlers draw casualties from. User fellows use the flipped scale so they
		/// face the other way from boss fellows.
		/// </summary>
		private void AllocateRookie(bool isUser, bool isFirst, Vector3 pos)
		{
			var rookieObject = Instantiate(m_RookiePrefab.gameObject);

			if (rookieObject == null)
			{
				return;
			}

			if (isUser)
			{
				UserFellow userFellow = rookieObject.AddComponent<UserFellow>();
				userFellow.Init();
				userFellow.SetSkin("man_2");

				userFellow.transform.SetParent(m_UserRoot.transform);
				userFellow.transform.localPosition = pos;
				userFellow.transform.localScale = m_FilpScale;
				m_UserFellowList.Add(userFellow);
			}
			else
			{
				BossFellow bossFellow = rookieObject.AddComponent<BossFellow>();
				bossFellow.Init();

				bossFellow.SetSkin("man_2");
				bossFellow.transform.SetParent(m_BossRoot.transform);
				bossFellow.transform.localPosition = pos;
				bossFellow.transform.localScale = m_NormalScale;
				m_BossFellowList.Add(bossFellow);
			}
		}

		private void DoTurntableRotate()
		{
			if (m_BossID != -1)
			{
				m_Turntabele.Init(m_BossID, this);
			}
		}

		private void DoSelect(bool isBullet)
		{
			if (isBullet)
			{
				m_AtKCount++;
				UpdateAtkCountView();
			}
			else
			{
				StartBattleProcess();
			}
		}

		private void StartBattleProcess()
		{
			// A miss starts the battle before the choosing window runs out, so its timer stops here.
			m_TimerImage.DOKill();
			HideChooseRoot();
			// The user root gets the earned count while the boss root always gets 1.
			m_UserRoot.atkCount = m_AtKCount;
			m_BossRoot.atkCount = 1;
			DoBattleProcess(m_UserRoot, m_BossRoot);
		}

		private void HideChooseRoot()
		{
			m_ChooseRoot.transform.DOLocalMoveY(-1334, 1.5f);
		}

		private void UpdateAtkCountView()
		{
			m_AtkCountText.text = m_AtKCount.ToString();
		}

		/// <summary>
		/// Both sides return to idle, then the side passed first runs move, attack and return
		/// callbacks, after which the roles swap if both sides still have HP. A side whose atkCount
		/// is zero or less skips straight to the swap, and that branch does not close the panel.
		/// The HP check reads the values lowered by the attack-complete events received so far.
		/// </summary>
		private void DoBattleProcess(RootBase attackRoot, RootBase attackedRoot)
		{
			attackRoot.DoIdleProcess();
			attackedRoot.DoIdleProcess();

			if (attackRoot.atkCount <= 0)
			{
				if (m_CurrentUserHP > 0 && m_CurrentBossHP > 0)
				{
					DoBattleProcess(attackedRoot, attackRoot);
				}

				return;
			}

			attackRoot.DoMoveToBattleProcess(() =>
			{
				attackRoot.DoAtkProcess(() =>
				{
					attackRoot.DoMoveToIdleProcess(() =>
					{
						if (m_CurrentUserHP > 0 && m_CurrentBossHP > 0)
						{
							DoBattleProcess(attackedRoot, attackRoot);
						}
						else
						{
							OnBossBattleOver();
						}
					});
				});
			});
		}

		/// <summary>
		/// Keeps living user fellows in proportion to remaining HP out of 20: at 45 of 100 HP
		/// surviveCount is 9, so with 20 fellows 11 random ones die. Below 5% HP surviveCount is 0
		/// and dieCount drops by one, so one fellow stays while HP is above zero; 3 of 100 HP kills
		/// 19 of 20. If fewer fellows remain than surviveCount, dieCount is negative and none die.
		/// </summary>
		private void OnBossApplyDamage()
		{
			if (m_CurrentUserHP > 0)
			{
				int surviveCount = (int) ((float) m_CurrentUserHP /
				                      TDLevelConfigTable
					                      .GetCurrentPlayerHp() * 20);

				var dieCount = m_UserFellowList.Count - surviveCount;
				dieCount = Mathf.Min(dieCount, m_UserFellowList.Count);

				if (surviveCount == 0)
				{
					dieCount--;
				}

				for (int i = 0; i < dieCount; i++)
				{
					var index = RandomHelper.Range(0, m_UserFellowList.Count);
					m_UserFellowList[index].DoDieAnim();
					m_UserFellowList.RemoveAt(index);
				}
			}
			else
			{
				// At zero HP every remaining fellow plays its death and the list is emptied.
				for (int i = 0; i < m_UserFellowList.Count; i++)
				{
					m_UserFellowList[i].DoDieAnim();
				}

				m_UserFellowList.Clear();
			}
		}

		/// <summary>
		/// Same rule as OnBossApplyDamage, applied to boss fellows with the configured boss HP as
		/// the maximum.
		/// </summary>
		private void OnUserApplyDamage()
		{
			if (m_CurrentBossHP > 0)
			{
				int surviveCount = (int) ((float) m_CurrentBossHP /
				                      m_BossConfig.hp * 20);

				var dieCount = m_BossFellowList.Count - surviveCount;
				dieCount = Mathf.Min(dieCount, m_BossFellowList.Count);

				if (surviveCount == 0)
				{
					dieCount--;
				}

				for (int i = 0; i < dieCount; i++)
				{
					var index = RandomHelper.Range(0, m_BossFellowList.Count);
					m_BossFellowList[index].DoDieAnim();
					m_BossFellowList.RemoveAt(index);
				}
			}
			else
			{
				for (int i = 0; i < m_BossFellowList.Count; i++)
				{
					m_BossFellowList[i].DoDieAnim();
				}

				m_BossFellowList.Clear();
			}
		}

		#endregion

		/// <summary>
		/// Destroys the fellows still listed, that is, those the damage handlers have not removed.
		/// </summary>
		protected override void OnClose()
		{
			for (int i = 0; i < m_UserFellowList.Count; i++)
			{
				Destroy(m_UserFellowList[i].gameObject);
			}

			for (int i = 0; i < m_BossFellowList.Count; i++)
			{
				Destroy(m_BossFellowList[i].gameObject);
			}
		}

		#region LogicFunction

		/// <summary>
		/// Called only when an attack ends in DoBattleProcess with either side at zero HP.
		/// </summary>
		private void OnBossBattleOver()
		{
			CloseSelfPanel();
		}

		#endregion

		#region DataTransferValue

		private System.Collections.Generic.List<UserFellow> m_UserFellowList =
			new System.Collections.Generic.List<UserFellow>();

		private System.Collections.Generic.List<BossFellow> m_BossFellowList =
			new System.Collections.Generic.List<BossFellow>();

		#endregion

		#region Utils

		/// <summary>
		/// Mirrors user fellows horizontally; boss fellows get m_NormalScale.
		/// </summary>
		private Vector3 m_FilpScale = new Vector3(-1, 1, 1);
		private Vector3 m_NormalScale = new Vector3(1, 1f, 1f);

		#endregion
	}
}
