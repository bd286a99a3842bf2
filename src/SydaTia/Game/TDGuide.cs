using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class TDGuide
	{
		private EInt m_Id = 0;

		public int id
		{
			get { return m_Id; }
		}

		private string m_Trigger;

		/// <summary>
		/// The EventID name that starts the guide.
		/// </summary>
		public string trigger
		{
			get { return m_Trigger; }
		}

		private EInt m_TriggerParam = 0;

		/// <summary>
		/// The value the trigger event must carry first (a block id), or 0 for any.
		/// </summary>
		public int triggerParam
		{
			get { return m_TriggerParam; }
		}

		public void ReadRow(DataStreamReader dataR, int[] fieldIndex)
		{
			int col = 0;
			while (true)
			{
				col = dataR.MoreFieldOnRow();
				if (col == -1)
					break;
				switch (fieldIndex[col])
				{
					case 0:
					{
						m_Id = dataR.ReadInt();
						break;
					}
					case 1:
					{
						m_Trigger = dataR.ReadString();
						break;
					}
					case 2:
					{
						m_TriggerParam = dataR.ReadInt();
						break;
					}
				default:
					break;
				}
			}
		}

		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> head = new Dictionary<string, int>(3)
			{
			{"Id", 0},{"Trigger", 1},{"TriggerParam", 2}			} ;
			return head;
		}
	}
}
