/*
 * Formats a remaining time as hh:mm:ss, with a day count in front when at least one whole day
 * remains; zero or negative spans give 00:00:00.
 */
using System;
using System.Text;

namespace Quest.ProjectLucy.Helpers
{
    public class TimeSpanFormat
    {
        public static string FormatTimeRemaining(TimeSpan timeSpan)
        {            
            if (timeSpan.TotalSeconds <= 0)
            {
                return "00:00:00";
            }

            var timeString = new StringBuilder();
            if (timeSpan.Days != 0)
            {
                // Example: 1 day 2h 3m 4s gives "1 day 02:03:04", and 3 days gives "3 days
                // 00:00:00".
                timeString.AppendFormat("{0} day{1} ", timeSpan.Days, (timeSpan.Days > 1 ? "s" : ""));
            }

            timeString.AppendFormat(@"{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            return timeString.ToString();
        }
    }    
}
