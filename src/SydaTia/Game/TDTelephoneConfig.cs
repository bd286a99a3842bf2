/*
 * Holds one row of the telephone table, filled field by field from a binary stream and exposed
 * through read-only properties. GetFieldHeadIndex supplies the header names and the codes that
 * ReadRow's switch uses.
 */
using System;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using SydaTia.Game;
namespace SydaTia.Game
{
	public class TDTelephoneConfig
	{

		private EInt m_TelephoneID = 0;

		/// <summary>
		/// 电话ID
		/// </summary>
		public int telephoneID
		{
			get { return m_TelephoneID; }
		}

		private string m_Type;

		/// <summary>
		/// 类型
		/// </summary>
		public string type
		{
			get { return m_Type; }
		}

		private string m_Description;

		/// <summary>
		/// 描述
		/// </summary>
		public string description
		{
			get { return m_Description; }
		}

		private string m_Value;

		/// <summary>
		/// 数值
		/// </summary>
		public string value
		{
			get { return m_Value; }
		}


		
		public TDTelephoneConfig()
		{
			
		}
		public void Reset()
		{
			
		}
		

		/// <summary>
		/// 从本地的asset文件,用二进制流实例化
		/// </summary>
		public void ReadRow(DataStreamReader dataR, int[] fieldIndex)
		{
			int col = 0;
			while (true)
			{
				// MoreFieldOnRow gives a column index, or -1 to stop reading this row.
				col = dataR.MoreFieldOnRow();
				if (col == -1)
					break;
				// fieldIndex turns the file's column order into these field codes, so columns can
				// appear in any order. A column with no known code falls to default, and nothing
				// is read for it.
				switch (fieldIndex[col])
				{
            		case 0:
                    {
						m_TelephoneID = dataR.ReadInt();
						break;
                    }
            		case 1:
                    {
						m_Type = dataR.ReadString();
						break;
                    }
            		case 2:
                    {
						m_Description = dataR.ReadString();
						break;
                    }
            		case 3:
                    {
						m_Value = dataR.ReadString();
						break;
                    }
				default:
					break;
				}
        	}
    	}
    	
    	public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> head = new Dictionary<string, int>(4)
			{
			{"TelephoneID", 0},{"Type", 1},{"Description", 2},{"Value", 3}			} ;
			return head;
		}

	}
}
