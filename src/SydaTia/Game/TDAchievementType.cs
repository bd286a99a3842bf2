/*
 * Holds one achievement-type table row: an int id and a process string. GetFieldHeadIndex maps the
 * two header names to codes 0 and 1. ReadRow expects an array that maps each column position to
 * one of those codes, and it reads fields until the reader reports the end of the row.
 */
using System.Collections.Generic;
using System;
using Ixberex;

namespace SydaTia.Game
{
    public class TDAchievementType
    {
        /// <summary>
        /// Stored as EInt and read back as a plain int through the id getter.
        /// </summary>
        private EInt m_Id = 0;
        private string m_Process;

        public TDAchievementType()
        {
        }

        public void Reset()
        {
        }

        public int id { get { return m_Id; } }
        public string process { get { return m_Process; } }
        public void ReadRow( DataStreamReader dataR, int[] fieldIndex  )
        {

            int col = 0;
            while(true)
            {
                // Any value other than -1 is the current column position and indexes fieldIndex
                // below.
                col = dataR.MoreFieldOnRow();
                if( col == -1 )
                {
                    break;
                }

 				// fieldIndex turns the column position into a code from GetFieldHeadIndex. Unknown
 				// codes are skipped, and missing columns leave 0 or null.
 				switch( fieldIndex[col] )
                {
                //EInt       'Id'
                case 0:    
                    m_Id = dataR.ReadInt();
                    break;
                //String       'Process'
                case 1:    
                    m_Process = dataR.ReadString();
                    break;
                default:
                	break;
                }
            }
        }
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // A capacity of 2 matches the two headers added below. Add throws on a repeated key,
            // so each name can appear only once.
            Dictionary<string, int> dict = new Dictionary<string, int>(2);
			//EInt       'Id'
			dict.Add( "Id", 0 );
			//String       'Process'
			dict.Add( "Process", 1 );
            return dict;
        }
    }
}
