using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class TDGuideStep
	{
		private EInt m_Id = 0;

		/// <summary>
		/// The steps of guide N are numbered from N * 1000 + 1, in the order they run.
		/// </summary>
		public int id
		{
			get { return m_Id; }
		}

		private EInt m_GuideId = 0;

		public int guideId
		{
			get { return m_GuideId; }
		}

		private string m_Words;

		/// <summary>
		/// The language key GuideWordsPanel shows.
		/// </summary>
		public string words
		{
			get { return m_Words; }
		}

		private string m_Target;

		/// <summary>
		/// Where the hand points: the name of an object in the open panels, then a path below it
		/// ("block1001/m_UpgradeBtn").
		/// </summary>
		public string target
		{
			get { return m_Target; }
		}

		private string m_End;

		/// <summary>
		/// The EventID name that ends the step.
		/// </summary>
		public string end
		{
			get { return m_End; }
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
						m_GuideId = dataR.ReadInt();
						break;
					}
					case 2:
					{
						m_Words = dataR.ReadString();
						break;
					}
					case 3:
					{
						m_Target = dataR.ReadString();
						break;
					}
					case 4:
					{
						m_End = dataR.ReadString();
						break;
					}
				default:
					break;
				}
			}
		}

		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> head = new Dictionary<string, int>(5)
			{
			{"Id", 0},{"GuideId", 1},{"Words", 2},{"Target", 3},{"End", 4}			} ;
			return head;
		}
	}
}
