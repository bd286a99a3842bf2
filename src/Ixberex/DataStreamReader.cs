using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Ixberex
{
    /// <summary>
    /// Reads one config table: UTF-8 text, one row a line, fields separated by tabs, the first
    /// line holding the column names. Empty lines are skipped. A row walks its columns in file
    /// order through MoreFieldOnRow, and ReadInt/ReadString read the column it stands on.
    /// </summary>
    public class DataStreamReader
    {
        private string[] m_Head;
        private List<string[]> m_Rows = new List<string[]>();
        private int m_RowIndex = 0;
        private int m_ColIndex = -1;

        public DataStreamReader(byte[] data)
        {
            string text = Encoding.UTF8.GetString(data);
            // A byte order mark at the start would stick to the first column name.
            text = text.TrimStart('\uFEFF');
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0)
                {
                    continue;
                }

                string[] fields = line.Split('\t');
                if (m_Head == null)
                {
                    m_Head = fields;
                }
                else
                {
                    m_Rows.Add(fields);
                }
            }

            if (m_Head == null)
            {
                m_Head = new string[0];
            }
        }

        /// <summary>
        /// Reads a table of Key and Value columns into values. A repeated key is logged and its
        /// first row kept, as in the other tables.
        /// </summary>
        public static void ReadKeyValueRows(byte[] data, Dictionary<string, string> values, string tableName)
        {
            DataStreamReader dataR = new DataStreamReader(data);
            int[] fieldIndex = dataR.GetFieldIndex(new Dictionary<string, int>(2) { { "Key", 0 }, { "Value", 1 } });
            for (int i = 0; i < dataR.GetRowCount(); i++)
            {
                string key = string.Empty;
                string value = string.Empty;
                int col;
                while ((col = dataR.MoreFieldOnRow()) != -1)
                {
                    switch (fieldIndex[col])
                    {
                        case 0:
                            key = dataR.ReadString();
                            break;
                        case 1:
                            value = dataR.ReadString();
                            break;
                        default:
                            break;
                    }
                }

                if (values.ContainsKey(key))
                {
                    Log.e(string.Format("Invaild,  {0} Id already exists {1}", tableName, key));
                    continue;
                }
                values.Add(key, value);
            }
        }

        public int GetRowCount()
        {
            return m_Rows.Count;
        }

        /// <summary>
        /// For each file column, the code its name has in head, or -1 for a name the row class
        /// does not know.
        /// </summary>
        public int[] GetFieldIndex(Dictionary<string, int> head)
        {
            int[] index = new int[m_Head.Length];
            for (int i = 0; i < m_Head.Length; i++)
            {
                int code;
                if (!head.TryGetValue(m_Head[i].Trim(), out code))
                {
                    code = -1;
                }
                index[i] = code;
            }
            return index;
        }

        /// <summary>
        /// Moves to the next column of the current row and returns its position. At the row's
        /// end it moves on to the next row and returns -1. Columns past the header are not given.
        /// </summary>
        public int MoreFieldOnRow()
        {
            if (m_RowIndex >= m_Rows.Count)
            {
                return -1;
            }

            string[] row = m_Rows[m_RowIndex];
            m_ColIndex++;
            if (m_ColIndex < row.Length && m_ColIndex < m_Head.Length)
            {
                return m_ColIndex;
            }

            m_RowIndex++;
            m_ColIndex = -1;
            return -1;
        }

        public string ReadString()
        {
            return m_Rows[m_RowIndex][m_ColIndex];
        }

        /// <summary>
        /// An empty field reads as 0.
        /// </summary>
        public int ReadInt()
        {
            string field = ReadString().Trim();
            if (field.Length == 0)
            {
                return 0;
            }
            return int.Parse(field, CultureInfo.InvariantCulture);
        }
    }
}
