/*
 * Sorts ListView rows by one subitem column as an IComparer. Column 1 is read as a timestamp,
 * column 3 as a size with an optional KB, MB or GB suffix, column 4 as an hh:mm:ss duration, and
 * any other column as text. Column and Ascending are read on every comparison, and when Ascending
 * is false the sign of the result is reversed.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;

namespace SnooperMultiChannel
{
    public class ItemComparer : IComparer
    {
        public int Column { get; set; }
        /// <summary>
        /// Defaults to false, so a new comparer sorts descending until this is set.
        /// </summary>
        public bool Ascending { get; set; }

        public ItemComparer(int colIndex)
        {
            Column = colIndex;
        }

        public int Compare(object a, object b)
        {
            int compareResult;
            ListViewItem itemA = a as ListViewItem;
            ListViewItem itemB = b as ListViewItem;
            if (itemA == null && itemB == null) compareResult = 0;
            else if (itemA == null) compareResult = -1;
            else if (itemB == null) compareResult = 1;
            if (itemA == itemB) compareResult = 0;

            string orgText = itemA.SubItems[Column].Text;
            string nwText = itemB.SubItems[Column].Text;

            if (Column == 1)//last write time
            {
                DateTime orgDate = DateTime.MinValue;
                DateTime nwDate = DateTime.MinValue;
                // If parsing fails, TryParseExact outputs DateTime.MinValue, so an unparseable
                // timestamp sorts before every valid one.
                DateTime.TryParseExact(orgText, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out orgDate);
                DateTime.TryParseExact(nwText, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out nwDate);
                compareResult = DateTime.Compare(orgDate, nwDate);
            }
            else if (Column == 3)//size
            {
                int orgToBytes = 1;
                int nwToBytes = 1;
                // Text without a KB, MB or GB suffix is counted as plain bytes, so "512 B" gives
                // 512.
                if (orgText.Contains("KB"))
                    orgToBytes = 1024;
                if (orgText.Contains("MB"))
                    orgToBytes = 1024 * 1024;
                if (orgText.Contains("GB"))
                    orgToBytes = 1024 * 1024 * 1024;
                if (nwText.Contains("KB"))
                    nwToBytes = 1024;
                if (nwText.Contains("MB"))
                    nwToBytes = 1024 * 1024;
                if (nwText.Contains("GB"))
                    nwToBytes = 1024 * 1024 * 1024;

                // KB, MB and GB are removed before the bare B so that no K, M or G is left behind.
                // For example, "1,536 KB" becomes "1536", and times 1024 that gives 1572864.
                string orgfilesize = orgText.Replace(",", "").Replace("KB", "").Replace("MB", "").Replace("GB", "").Replace("B", "").Trim();
                string nwfilesize = nwText.Replace(",", "").Replace("KB", "").Replace("MB", "").Replace("GB", "").Replace("B", "").Trim();
                // An int multiplier times a double gives a double, so large GB sizes compare
                // without int overflow.
                double org = orgToBytes * Convert.ToDouble(orgfilesize, CultureInfo.InvariantCulture);
                double nw = nwToBytes * Convert.ToDouble(nwfilesize, CultureInfo.InvariantCulture);

                compareResult = org.CompareTo(nw);

            }
            else if (Column == 4)//Duration
            {
                TimeSpan orgTS = TimeSpan.MinValue;
                TimeSpan nwTS = TimeSpan.MinValue;
                // If parsing fails, the output is TimeSpan.Zero rather than the MinValue set
                // above, so an unparseable duration equals 00:00:00.
                TimeSpan.TryParseExact(orgText, "hh\\:mm\\:ss", CultureInfo.InvariantCulture, TimeSpanStyles.None, out orgTS);
                TimeSpan.TryParseExact(nwText, "hh\\:mm\\:ss", CultureInfo.InvariantCulture, TimeSpanStyles.None, out nwTS);
                compareResult = TimeSpan.Compare(orgTS, nwTS);
            }
            else
            {
                // This overload compares with the current culture.
                compareResult = String.Compare(itemA.SubItems[Column].Text, itemB.SubItems[Column].Text);
            }

            if (!this.Ascending)
                compareResult *= -1;

            return compareResult;
        }
    }
}
