using System;
using System.Collections;
using DeviceConnections;
using Xunit;

namespace ZKInBioConnector.Tests
{
    public class DayScheduleBlockTests
    {
        [Fact]
        public void EncodesEachIntervalOfEachDayAndZeroWhereThereIsNone()
        {
            Hashtable week = new Hashtable();
            week[DayOfWeek.Monday] = new ArrayList
            {
                new DayScheduleBlock(new TimeSpan(8, 0, 0), new TimeSpan(12, 30, 0)),
                new DayScheduleBlock(new TimeSpan(13, 15, 0), new TimeSpan(18, 0, 0))
            };
            week[DayOfWeek.Saturday] = new ArrayList();

            String output = new DayScheduleBlock().GetTZStringZKInBio(week);

            Assert.Equal("SunTime1=0\tSunTime2=0\tSunTime3=0\t"
                + "MonTime1=" + ((800 << 16) + 1230) + "\tMonTime2=" + ((1315 << 16) + 1800) + "\tMonTime3=0\t"
                + "TueTime1=0\tTueTime2=0\tTueTime3=0\tWedTime1=0\tWedTime2=0\tWedTime3=0\t"
                + "ThuTime1=0\tThuTime2=0\tThuTime3=0\tFriTime1=0\tFriTime2=0\tFriTime3=0\t"
                + "SatTime1=0\tSatTime2=0\tSatTime3=0\t", output);
        }
    }
}
