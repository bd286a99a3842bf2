/*
 * Shows exactly one of two icons for a wheel slot: the bullet when the flag is true, otherwise the
 * skull.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class TurntableItem : MonoBehaviour 
	{
		[SerializeField] private Image m_BulletIcon;
		[SerializeField] private Image m_SkullIcon;
		
		public void UpdateView(bool isBullet)
		{
			if (isBullet)
			{
				m_BulletIcon.gameObject.SetActive(true);
				m_SkullIcon.gameObject.SetActive(false);
			}
			else
			{
				m_BulletIcon.gameObject.SetActive(false);
				m_SkullIcon.gameObject.SetActive(true);
			}
		}
	}
}
