using System;
using System.Collections.Generic;
using System.Reflection;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Named constants from the ConstConfig table (columns Key and Value), read through the
    /// static int fields of a key class such as ConstType.
    /// </summary>
    public static class TDConstTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "ConstConfig");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static Dictionary<string, string> m_DataCache = new Dictionary<string, string>();
        private static Dictionary<Type, string[]> m_Arrays = new Dictionary<Type, string[]>();

        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();

            DataStreamReader.ReadKeyValueRows(fileData, m_DataCache, "TDConstTable");
            Log.i(string.Format("Parse Success TDConstTable"));
        }

        /// <summary>
        /// Numbers the public static int fields of keyType in order, sets each to its number and
        /// keeps the table value of the key named like the field at that number.
        /// </summary>
        public static void InitArrays(Type keyType)
        {
            FieldInfo[] fields = keyType.GetFields(BindingFlags.Public | BindingFlags.Static);
            List<string> values = new List<string>();
            foreach (FieldInfo field in fields)
            {
                if (field.FieldType != typeof(int))
                {
                    continue;
                }

                string value;
                if (!m_DataCache.TryGetValue(field.Name, out value))
                {
                    Log.w(string.Format("Can't find key {0} in TDConstTable", field.Name));
                }
                field.SetValue(null, values.Count);
                values.Add(value);
            }
            m_Arrays[keyType] = values.ToArray();
        }

        /// <summary>
        /// The value at index of key class T, or defaultValue when T has not been initialised or
        /// the key has no value.
        /// </summary>
        public static string QueryString<T>(int index, string defaultValue = "")
        {
            string[] values;
            if (m_Arrays.TryGetValue(typeof(T), out values) && index >= 0 && index < values.Length && values[index] != null)
            {
                return values[index];
            }
            return defaultValue;
        }
    }
}
