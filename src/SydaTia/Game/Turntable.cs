/*
 * Runs a spinning wheel of eight slots for a boss fight. Init loads the boss's wheel data, starts
 * an endless linear spin and places bullets in random slots. CheckCurrentSelect turns the current
 * angle into a slot and uses up a bullet there. When the last bullet is taken, the wheel is
 * refilled. StopRotate kills the spin and hides the wheel. The bool array is the shared record of
 * which slots still hold a bullet.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class Turntable : MonoBehaviour 
	{
		[SerializeField] private Image m_TurntableImage;
		[Tooltip("逆时针顺序进行排列")]
		[SerializeField] private List<TurntableItem> m_ItemList;
		[SerializeField] private bool[] m_ItemTableList = new bool[8];
		private BossBattlePanel m_ParentPanel;
		// 记录最开始的状态
		private TDBossConfigTable.WheelData m_WheelData;
		private int m_InitBulletCount;
		private int m_InitSkullCount;
		
		public void Init(int bossid,BossBattlePanel panel)
		{
			m_WheelData = TDBossConfigTable.GetWheelData(bossid);
			// Adds one full turn per loop, so a turn takes 360/roateSpeed seconds. For example, a
			// speed of 90 gives 4 seconds per turn.
			transform.DOLocalRotate(Vector3.forward * 360, 360/m_WheelData.roateSpeed, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
			ArrangeItem();
		}

		public bool CheckCurrentSelect()
		{
			// Each slot covers 45 degrees, and the index is then mirrored. For example, 100
			// degrees gives 2 and then slot 1, and 200 degrees gives 4 and then slot 7.
			int selectedAngle = (int)transform.eulerAngles.z;
			int slot = selectedAngle / 45 % 8;
			if (slot >= 4)
			{
				slot = 11 - slot;
			}
			else
			{
				slot = 3 - slot;
			}

			// Only a slot still holding a bullet counts as a hit. It is cleared and redrawn as a
			// skull.
			if (m_ItemTableList[slot])
			{
				m_ItemTableList[slot] = false;
				m_ItemList[slot].UpdateView(false);
				// Refills only once every slot is empty.
				if (CheckAllFinish())
				{
					ArrangeItem();
				}

				return true;
			}
			
			return false;
		}

		public void StopRotate()
		{
			transform.DOKill();
			this.gameObject.SetActive(false);
		}

		private bool CheckAllFinish()
		{
			for (int i = 0; i < m_ItemTableList.Length; i++)
			{
				if (m_ItemTableList[i])
				{
					return false;
				}
			}

			return true;
		}

		private void ArrangeItem()
		{
			if (m_WheelData == null)
			{
				return;
			}
			// If a type appears more than once, its last entry wins.
			for (int i = 0; i < m_WheelData.wheelItemList.Count; i++)
			{
				if (m_WheelData.wheelItemList[i].Key == TDBossConfigTable.WheelItemType.Bullet)
				{
					m_InitBulletCount = m_WheelData.wheelItemList[i].Value;
				}
				if (m_WheelData.wheelItemList[i].Key == TDBossConfigTable.WheelItemType.Skull)
				{
					m_InitSkullCount = m_WheelData.wheelItemList[i].Value;
				}
			}

			// Picks m_InitBulletCount distinct slots out of the eight.
			var indexs = GetRandomSequence(8,m_InitBulletCount);
			for (int i = 0; i < indexs.Length; i++)
			{
				m_ItemTableList[indexs[i]] = true;
			}

			// Assumes m_ItemList has no more entries than the eight-slot array.
			for (int i = m_ItemList.Count - 1; i >= 0; i--)
			{
				m_ItemList[i].UpdateView(m_ItemTableList[i]);
			}
		}
		
		
		/// <summary>
		/// 洗牌获取随机数列，n表示几颗子弹，total表示格子总数
		/// </summary>
		private int[] GetRandomSequence(int total,int n)
		{
			// Partial shuffle: each draw is taken from the slots not yet picked, and the last
			// unpicked slot is moved into the hole. For example, with 8 slots, drawing index 3
			// yields 3, then pool[3] becomes 7 and later draws range over 0..6. n must not exceed
			// total.
			int[] slotPool = new int[total];
			int[] resArray = new int[n];
			for (int i = 0; i < total; i++)
			{
				slotPool[i] = i;
			}
			int MaxValue = total - 1;
			for (int i = 0; i < n; i++)
			{
				int Index = UnityEngine.Random.Range(0, MaxValue + 1);
				resArray[i] = slotPool[Index];
				slotPool[Index] = slotPool[MaxValue];
				MaxValue--;
			}

			return resArray;
		}
	}
}
