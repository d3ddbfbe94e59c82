using System;

namespace Assets.Scripts.Utils
{
    public static class TimeSpanUtil
    {
        public static TimeSpan AsTimeSpanFromSeconds(int seconds)
        {
            return TimeSpan.FromSeconds(seconds);
        }

        /// <summary>
        /// Minutes and seconds, with the whole hours in front once there are any: 05:07, 2:00:00.
        /// </summary>
        public static string GetFormattedTime(TimeSpan time)
        {
            string minutesAndSeconds = time.ToString(@"mm\:ss");
            return time.TotalHours >= 1 ? $"{(int)time.TotalHours}:{minutesAndSeconds}" : minutesAndSeconds;
        }
    }
}
