/*
 * Checks how a ZKInBioConnector reads and clears a panel's access log, clears all of its data, and
 * polls new swipes into events. Panel.Swipe adds a log record at the address with the PIN, the
 * card, a value the tests don't read back, the event type, the in-out state, the verify mode and
 * the time. Panel.Write puts rows into a named panel table, and Panel.Rows reads them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Threading;
using DeviceConnections;
using Xunit;

namespace ZKInBioConnector.Tests
{
    public class LogTests
    {
        [Fact]
        public void ReadsTheLogWithDecodedDatesLeavingOutPinZeroAndClearsIt()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.3.1");
            List<String> errors = new List<String>();
            connector.ErrorConnectingDevice += (sender, e) => errors.Add(e.Error);
            DateTime time = new DateTime(2026, 12, 31, 23, 59, 58);
            Panel.Swipe("127.0.3.1", 5, "1001", 1, 0, 1, 4, time);
            // This record has PIN 0, which the read leaves out, so the table holds only the first
            // swipe.
            Panel.Swipe("127.0.3.1", 0, "0", 1, 27, 2, 200, time);

            DataTable log = connector.GetGeneralLogData(false, DateTime.MinValue, DateTime.MaxValue);
            Assert.Equal(1, log.Rows.Count);
            DataRow row = log.Rows[0];
            // The PIN comes back as a string and the time decodes to the exact second. Verify mode
            // 4, in-out 1 and event type 0 are the seventh, sixth and fifth Swipe arguments.
            Assert.Equal(new Object[] { "5", time, 4, 1, 0 }, new[] { row["EnrollNumber"], row["Date"], row["VerifyMode"], row["InOutMode"], row["EventType"] });

            Assert.Equal(1, connector.GetNewRecords().Rows.Count);
            // GetNewRecords still returns the record but raises ErrorGettinData. That is the only
            // error so far, so the full read raised none.
            Assert.Equal(new[] { "ErrorGettinData" }, errors);

            Assert.True(connector.ClearLog(false, DateTime.MinValue, DateTime.MaxValue));
            Assert.Equal(0, connector.GetGeneralLogData(false, DateTime.MinValue, DateTime.MaxValue).Rows.Count);
        }

        [Fact]
        public void ClearAllDataEmptiesUsersAuthorizationsHolidaysLogAndTemplates()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.3.2");
            connector.SetUserInfo(5, "", "", 0, true, "1001");
            connector.SetUserAuthorize("5", "1", 1);
            connector.SetEnrollData(5, 1, 0, "TPL", 0);
            Panel.Swipe("127.0.3.2", 5, "1001", 1, 0, 1, 4, DateTime.Today);
            Panel.Write("127.0.3.2", "holiday", "Holiday=20261225\tHolidayType=1\tLoop=1");

            Assert.True(connector.ClearAllData());

            Assert.Equal(0, connector.GetAllUserInfo().Rows.Count);
            Assert.Equal(0, connector.GetGeneralLogData(false, DateTime.MinValue, DateTime.MaxValue).Rows.Count);
            Assert.Equal(0, connector.GetEnrollDataStr(5, 1, 1).Rows.Count);
            Assert.Empty(Panel.Rows("127.0.3.2", "userauthorize", ""));
            Assert.Empty(Panel.Rows("127.0.3.2", "holiday", ""));
        }
    }

    public class RealTimeTests
    {
        [Fact]
        public void PollsSwipesIntoUserVerifyAndTheTriggerTypeIntoInbioEventTriggerUntilStopped()
        {
            // The second argument is the trigger event type. The swipe with event type 8 below
            // raises InbioEventTriggerReceived once and still reaches UserVerify.
            ZKInBioConnector connector = Panel.Connected("127.0.4.1", 8);
            BlockingCollection<DeviceConnVerifyEventArgs> swipes = new BlockingCollection<DeviceConnVerifyEventArgs>();
            Int32 triggers = 0;
            connector.UserVerify += (sender, e) => swipes.Add(e);
            connector.InbioEventTriggerReceived += (sender, e) => Interlocked.Increment(ref triggers);
            DateTime time = new DateTime(2026, 12, 11, 8, 30, 15);
            DeviceConnVerifyEventArgs first, second;

            Panel.Swipe("127.0.4.1", 5, "1001", 1, 0, 1, 4, time);
            Panel.Swipe("127.0.4.1", 6, "1002", 2, 8, 0, 3, time);
            // Swipes arrive by polling, so each take waits up to fifteen seconds.
            Assert.True(swipes.TryTake(out first, 15000));
            Assert.True(swipes.TryTake(out second, 15000));
            Assert.Equal(new Object[] { 5, time, 1, 4, 0 }, new Object[] { first.EnrollNumber, first.Date, first.InOutMode, first.VerifyMode, first.EventType });
            Assert.Equal(new Object[] { 6, 0, 3, 8 }, new Object[] { second.EnrollNumber, second.InOutMode, second.VerifyMode, second.EventType });
            Assert.Equal(1, triggers);

            // The timer's handler enables the timer again as it ends: let it end before stopping.
            Thread.Sleep(1000);
            connector.StopRealTimeReads();
            Panel.Swipe("127.0.4.1", 5, "1001", 1, 0, 1, 4, time);
            // After stopping, a new swipe must raise nothing within eleven seconds.
            Assert.False(swipes.TryTake(out first, 11000));
        }
    }
}
