using System;

namespace MediaManager.Utils
{
    /// <summary>
    /// Text for byte counts shown in the views and the space gauge.
    /// </summary>
    public static class MessageUtils
    {
        private static readonly string[] Units = { "bytes", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A byte count in the largest unit that keeps it at 1 or more, e.g. "1.5 MB".
        /// </summary>
        public static string FileSizeString(float bytes)
        {
            int unit = 0;
            float value = Math.Abs(bytes);
            while (value >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            if (bytes < 0)
                value = -value;
            return unit == 0
                ? String.Format("{0:0} {1}", value, Units[unit])
                : String.Format("{0:0.0} {1}", value, Units[unit]);
        }

        /// <summary>
        /// Like FileSizeString, rounded up to a whole number of the unit, e.g. "2 GB" for 1.9 GB.
        /// </summary>
        public static string FileSizeRoundUpString(float bytes)
        {
            int unit = 0;
            float value = Math.Abs(bytes);
            while (value >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            value = (float)Math.Ceiling(value);
            if (bytes < 0)
                value = -value;
            return String.Format("{0:0} {1}", value, Units[unit]);
        }
    }
}
