//This is an accessor for the java.util.Date class, from the java.util package.
using System;
namespace Serf
{
    //This is an accessor for the Java Date class.
	//This is created from the java.util package.
    public class JavaDate : Utility
    {
		/// <summary>
		/// Milliseconds counted from midnight of 1 January 1970. Each getter rebuilds a DateTime
		/// from this value rather than keeping one, so this field is the only state.
		/// </summary>
		private long lMillisecondsSince1970;
		//default constructor
		public JavaDate()
		{
			//default is current time
			//temporary date object for transfering data
			DateTime dtDate = DateTime.Now;
			// This DateTime has Kind Unspecified, and Ticks subtraction ignores Kind, so the local
			// time from DateTime.Now is counted from 1970 midnight as wall-clock time, not as UTC.
			DateTime dtDate1970 = new DateTime(1970, 1, 1);
			long lTicksDifference;
			lTicksDifference = dtDate.Ticks - dtDate1970.Ticks;
			// Integer division drops leftover sub-millisecond ticks, truncating toward zero for
			// dates before 1970.
			lMillisecondsSince1970 = lTicksDifference/c.lTicksPerMillisecond;
		}
			//constructor accepting milliseconds since 1/1/70
		public JavaDate(long lMilliseconds)
		{
			// Stored unchecked; a negative value means a moment before 1970.
			lMillisecondsSince1970 = lMilliseconds;
		}
		public JavaDate(int iYear, int iMonth, int iDay)
		{
			// Years are offset from 1900 and months are zero-based, so (124, 0, …) gives January
			// 2024; an iMonth outside 0..11 makes DateTime throw ArgumentOutOfRangeException.
			DateTime dtInit = new DateTime(iYear + 1900, iMonth + 1, 1);
			// The day is added as a tick offset from the 1st instead of being passed to DateTime,
			// so DateTime does not check it against the month's length.
			double dTicks = dtInit.Ticks + ((iDay - 1) * c.dTicksPerDay);
			DateTime dtTemp = new DateTime(System.Convert.ToInt64(dTicks));
			DateTime dtDate1970 = new DateTime(1970, 1, 1);
			long lTicksDifference;
			lTicksDifference = dtTemp.Ticks - dtDate1970.Ticks;
			lMillisecondsSince1970 = lTicksDifference/c.lTicksPerMillisecond;
		}
		public JavaDate(int iYear, int iMonth, int iDay, int iHour, int iMinute)
		{
			// Here the day goes straight to DateTime, so an iDay outside the month, or an hour or
			// minute out of range, throws.
			DateTime dtDate = new DateTime(iYear + 1900, iMonth + 1, iDay, iHour, iMinute, 0);
			DateTime dtDate1970 = new DateTime(1970, 1, 1);
			long lTicksDifference;
			lTicksDifference = dtDate.Ticks - dtDate1970.Ticks;
			lMillisecondsSince1970 = lTicksDifference/c.lTicksPerMillisecond;
		}
		public JavaDate(int iYear, int iMonth, int iDay, int iHour, int iMinute, int iSecond)
		{
			DateTime dtDate = new DateTime(iYear + 1900, iMonth + 1, iDay, iHour, iMinute, iSecond);
			DateTime dtDate1970 = new DateTime(1970, 1, 1);
			long lTicksDifference;
			lTicksDifference = dtDate.Ticks - dtDate1970.Ticks;
			lMillisecondsSince1970 = lTicksDifference/c.lTicksPerMillisecond;
		}
		public JavaDate(DateTime dateTime)
		{
			// The Kind of the passed DateTime is ignored; only its Ticks are used.
			DateTime dtDate = dateTime;
			DateTime dtDate1970 = new DateTime(1970, 1, 1);
			long lTicksDifference;
			lTicksDifference = dtDate.Ticks - dtDate1970.Ticks;
			lMillisecondsSince1970 = lTicksDifference/c.lTicksPerMillisecond;
		}
        public int getDate()
        {
			// Converts the stored milliseconds back to DateTime ticks by adding
			// c.dTicksBefore1970, the opposite of the constructors' subtraction of 1970 ticks.
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			return dtDate.Day;
        }
        public int getMonth()
        {
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			// Returned zero-based to match the constructors' input, so December gives 11.
			return dtDate.Month - 1;
        }
        public int getYear()
        {
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			// Returned as an offset from 1900, so 2024 gives 124.
			return dtDate.Year - 1900;
        }
        public int getDay()
        {
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			// The branches cover all seven DayOfWeek values, mapping Sunday to 0 through Saturday
			// to 6.
			int iDay = -1;
			DayOfWeek dwtDay = dtDate.DayOfWeek;
			if (dwtDay == DayOfWeek.Sunday)
				iDay = 0;
			else if (dwtDay == DayOfWeek.Monday)
				iDay = 1;
			else if (dwtDay == DayOfWeek.Tuesday)
				iDay = 2;
			else if (dwtDay == DayOfWeek.Wednesday)
				iDay = 3;
			else if (dwtDay == DayOfWeek.Thursday)
				iDay = 4;
			else if (dwtDay == DayOfWeek.Friday)
				iDay = 5;
			else if (dwtDay == DayOfWeek.Saturday)
				iDay = 6;
			return iDay;
        }
        public int getHours()
        {
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			return dtDate.Hour;
        }
        public int getMinutes()
        {
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			return dtDate.Minute;
        }
        public int getSeconds()
        {
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			return dtDate.Second;
        }
        /// <summary>
        /// The stored count is returned with no DateTime round trip.
        /// </summary>
        public long getTime()
        {
			return lMillisecondsSince1970;
        }
        public string toGMTString()
        {
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			// The rebuilt DateTime has Kind Unspecified, which ToUniversalTime treats as local
			// time, so the result is shifted by the machine's UTC offset. The text format follows
			// the current culture.
			return dtDate.ToUniversalTime().ToLongDateString() + " " + dtDate.ToUniversalTime().ToLongTimeString();
        }
        public string toLocaleString()
        {
			double dTicks = lMillisecondsSince1970 * c.lTicksPerMillisecond + c.dTicksBefore1970;
			DateTime dtDate = new DateTime(System.Convert.ToInt64(dTicks));
			// No time zone conversion is applied; the date and time patterns come from the current
			// culture.
			return dtDate.ToLongDateString() + " " + dtDate.ToLongTimeString();
        }
    }
}
