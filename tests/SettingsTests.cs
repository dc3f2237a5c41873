/*
 * Checks that a connected connector writes time zones, the clock, door parameters, linkage events
 * and multi-card openings to the panel at a loopback address. Table writes are checked by reading
 * the panel's own table back through Panel.Rows, which gives each matching row as comma-joined
 * values without the header line. Clock and parameter writes are checked by the command lines that
 * Panel.Told captures from standard error during the action.
 */
using System;
using System.Collections;
using System.Linq;
using DeviceConnections;
using Xunit;

namespace ZKInBioConnector.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void WritesTimeZonesFromTheirTimesAndFromAWeeklySchedule()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.5.1");
            Hashtable week = new Hashtable();
            week[DayOfWeek.Monday] = new ArrayList
            {
                new DayScheduleBlock(new TimeSpan(8, 0, 0), new TimeSpan(12, 30, 0)),
                new DayScheduleBlock(new TimeSpan(13, 15, 0), new TimeSpan(18, 0, 0))
            };
            week[DayOfWeek.Saturday] = new ArrayList();

            Assert.True(connector.SetTimeZone("1", 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30));
            Assert.True(connector.SetTZInfo(2, week));

            Assert.Equal(new[] { "1," + String.Join(",", Enumerable.Range(1, 30)) }, Panel.Rows("127.0.5.1", "timezone", "TimezoneId=1"));
            // Each time block packs its start and end as hour*100+minute, with the start shifted
            // into the upper 16 bits, so 8:00–12:30 gives (800<<16)+1230 = 52430030. The row holds
            // three slots per day starting with Sunday. Sunday's three zeros come first, then
            // Monday's two blocks, then 25 zeros for Monday's unused slot and the remaining days.
            // Saturday's empty list adds no blocks.
            Assert.Equal(new[] { "2,0,0,0," + ((800 << 16) + 1230) + "," + ((1315 << 16) + 1800) + "," + String.Join(",", Enumerable.Repeat(0, 25)) }, Panel.Rows("127.0.5.1", "timezone", "TimezoneId=2"));
        }

        [Fact]
        public void WritesTheClockDoorsAndParametersOfAConnectedPanel()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.5.2");
            Int32 before = Panel.Seconds(DateTime.Now);

            String[] told = Panel.Told("127.0.5.2", () =>
            {
                Assert.True(connector.SetDeviceTime(13));
                // Drivertimes 5–8 and intertimes 1–4 go out together as one parameter line. The
                // sensor names map to types 0, 1 and 2, and the empty name also maps to 0.
                Assert.True(connector.SetInBioConfigurations("", "", "", "", 5, 6, 7, 8, 1, 2, 3, 4, "Nenhum", "Abertura normal", "Fecho normal", "", 0, 0, 0, 0, false, false, false, false));
                Assert.True(connector.setInbioParameters("Door1Drivertime=5\0"));
            });

            // The first captured line carries the clock in the panel's encoding, which must lie
            // between the readings taken before and after the action.
            Int32 clock = Convert.ToInt32(told[0].Replace("SetDeviceParam DateTime=", ""));
            Assert.InRange(clock, before, Panel.Seconds(DateTime.Now));
            Assert.Equal(new[] { "SetDeviceParam Door1Drivertime=5,Door2Drivertime=6,Door3Drivertime=7,Door4Drivertime=8,Door1Intertime=1,Door2Intertime=2,Door3Intertime=3,Door4Intertime=4,Door1SensorType=0,Door2SensorType=1,Door3SensorType=2,Door4SensorType=0", "SetDeviceParam Door1Drivertime=5" }, told.Skip(1));
        }

        [Fact]
        public void WritesAndDeletesLinkageEvents()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.5.3");

            Assert.True(connector.setInbioEvents("Index=1\tEventType=8\tInAddr=1\tOutType=0\tOutAddr=1\tOutTime=5\tReserved=0"));
            Assert.True(connector.setInbioEvents("Index=2\tEventType=9\tInAddr=2\tOutType=0\tOutAddr=2\tOutTime=5\tReserved=0"));
            Assert.True(connector.deleteInbioEvents("Index=1"));

            // Deleting Index=1 leaves only the second row, with its values in the order they were
            // written.
            Assert.Equal(new[] { "2,9,2,0,2,5,0" }, Panel.Rows("127.0.5.3", "inoutfun", ""));
        }

        [Fact]
        public void WritesMultiCardOpeningsWithEmptyGroupsAsZeroAndDeletesThemByIndexOrGroup()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.5.4");

            Assert.True(connector.setInbioMultiCard("1", "1", "2", "", "", "", ""));
            Assert.True(connector.setInbioMultiCard("2", "1", "3", "4", "", "", ""));
            Assert.True(connector.setInbioMultiCard("3", "2", "5", "", "", "", ""));
            Assert.Equal(new[] { "1,1,2,0,0,0,0", "2,1,3,4,0,0,0", "3,2,5,0,0,0,0" }, Panel.Rows("127.0.5.4", "multimcard", ""));

            // The first delete matches index 1. The second matches the group value 5, which
            // removes row 3.
            Assert.True(connector.deleteInbioMultiCard("1", ""));
            Assert.True(connector.deleteInbioMultiCard("", "5"));
            Assert.Equal(new[] { "2,1,3,4,0,0,0" }, Panel.Rows("127.0.5.4", "multimcard", ""));
        }
    }
}
