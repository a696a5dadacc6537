/*
 * Formats DateTime values as Persian-calendar text for display.
 */
using System.Globalization;

namespace Laser_Operation_Management_Asp.net_core.Class
{
    public static class PersianDateTimeExtensions
    {
        // Date and time in the Persian calendar, e.g. 1405/09/22 18:40.
        public static string ToPersianDateTime(this DateTime date)
        {
            var pc = new PersianCalendar();
            // The year is not padded, while month and day always have two digits. Dates before
            // PersianCalendar's minimum, such as default(DateTime), throw
            // ArgumentOutOfRangeException.
            return $"{pc.GetYear(date)}/{pc.GetMonth(date):00}/{pc.GetDayOfMonth(date):00} {date:HH:mm}";
        }
    }
}
