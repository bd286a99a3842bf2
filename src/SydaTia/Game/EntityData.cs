/*
 * Data base class keeping the EntityController passed to its constructor.
 */
using UnityEngine;

namespace SydaTia.Game
{
	public class EntityData 
	{
		protected EntityController m_Controller = null;

		public EntityData(EntityController controller)
		{
			m_Controller = controller;
		}
	}
}
