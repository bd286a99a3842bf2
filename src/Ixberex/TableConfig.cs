namespace Ixberex
{
    public class TableConfig
    {
        /// <summary>
        /// Tables AbstractTableModule loads at start, in this order.
        /// </summary>
        public static TDTableMetaData[] preLoadTableArray;
    }
}
