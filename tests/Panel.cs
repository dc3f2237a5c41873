using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace ZKInBioConnector.Tests
{
    /// <summary>
    /// Reaches a stand-in panel as a host does (a new connector) and as the panel's own side does (the
    /// connector's public SDK imports), to swipe a card or look at a table.
    /// </summary>
    internal static class Panel
    {
        /// <summary>
        /// File descriptor 2 is shared by the whole process, so concurrent Told calls must not
        /// redirect it at once.
        /// </summary>
        private static readonly Object _standardError = new Object();

        [DllImport("libc")]
        private static extern Int32 dup(Int32 fd);

        [DllImport("libc")]
        private static extern Int32 dup2(Int32 fd, Int32 target);

        [DllImport("libc")]
        private static extern Int32 open(String path, Int32 flags, Int32 mode);

        [DllImport("libc")]
        private static extern Int32 close(Int32 fd);

        internal static ZKInBioConnector Create(String ip, Int32 inbioEventTrigger = -1)
        {
            return new ZKInBioConnector("7", "Lobby panel", "Lobby", 0, ip, 4370, true, 1, "", true, true, false, inbioEventTrigger);
        }

        internal static ZKInBioConnector Connected(String ip, Int32 inbioEventTrigger = -1)
        {
            ZKInBioConnector connector = Create(ip, inbioEventTrigger);
            Assert.True(connector.ConnectEthernet());
            return connector;
        }

        /// <summary>
        /// A card swipe as the panel records it, its time encoded as the panel's Time_second
        /// </summary>
        internal static void Swipe(String ip, Int32 pin, String card, Int32 door, Int32 eventType, Int32 inOutState, Int32 verified, DateTime time)
        {
            String data = String.Format("Cardno={0}\tPin={1}\tVerified={2}\tDoorID={3}\tEventType={4}\tInOutState={5}\tTime_second={6}", card, pin, verified, door, eventType, inOutState, Seconds(time));
            Write(ip, "transaction", data);
        }

        /// <summary>
        /// A time as the panel keeps it
        /// </summary>
        internal static Int32 Seconds(DateTime time)
        {
            // Every month counts as 31 days and every year as 372, so this is not elapsed time.
            // 2026-12-31 23:59:58 gives (26*372 + 341 + 30) * 86400 + 86398 = 867801598. Dates
            // before 2000 give negatives, and from late October 2066 the sum overflows Int32.
            return (((time.Year - 2000) * 12 * 31 + (time.Month - 1) * 31 + time.Day - 1) * 86400) + time.Hour * 3600 + time.Minute * 60 + time.Second;
        }

        /// <summary>
        /// What the action told the panel at ip, as the stand-in prints it on standard error (relays, clock, parameters)
        /// </summary>
        internal static String[] Told(String ip, Action action)
        {
            String path = Path.GetTempFileName();
            lock (_standardError)
            {
                // The saved copy of descriptor 2 is what brings standard error back. Flag 1 opens
                // the existing temporary file for writing only.
                Int32 saved = dup(2), file = open(path, 1, 0);
                dup2(file, 2);
                // Once duplicated onto 2, the file's own descriptor is no longer needed.
                close(file);
                try
                {
                    action();
                }
                finally
                {
                    // Restoring in finally keeps a failing action from leaving standard error
                    // pointed at the file.
                    dup2(saved, 2);
                    close(saved);
                }
            }
            String prefix = "plcommpro stand-in " + ip + ": ";
            // Only lines carrying this panel's prefix are kept, so output about other panels or
            // from other writers is dropped.
            String[] lines = File.ReadAllLines(path).Where(line => line.StartsWith(prefix)).Select(line => line.Substring(prefix.Length)).ToArray();
            File.Delete(path);
            return lines;
        }

        internal static void Write(String ip, String table, String data)
        {
            Assert.Equal(0, ZKInBioConnector.SetDeviceData(Handle(ip), table, data, ""));
        }

        /// <summary>
        /// The rows of a panel's table that match the filter, each as its values joined by ","
        /// </summary>
        internal static String[] Rows(String ip, String table, String filter)
        {
            Byte[] buffer = new Byte[65536];
            // Any non-negative result counts as success; rows past the 65536-byte buffer are not
            // read.
            Assert.True(ZKInBioConnector.GetDeviceData(Handle(ip), ref buffer[0], buffer.Length, table, "*", filter, "") >= 0);
            // Unused buffer bytes stay zero and are trimmed; the first line holds the field names
            // and is skipped.
            return Encoding.ASCII.GetString(buffer).TrimEnd('\0').Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
        }

        internal static String Pins(DataTable users)
        {
            // Pins are sorted so panel order does not matter; as strings, "10" sorts before "5".
            return String.Join(",", users.Rows.Cast<DataRow>().Select(row => row["EnrollNumber"]).OrderBy(pin => pin));
        }

        private static IntPtr Handle(String ip)
        {
            // Each call opens a new connection to the same panel on port 4370.
            return ZKInBioConnector.Connect("protocol=TCP,ipaddress=" + ip + ",port=4370,timeout=5000,passwd=");
        }
    }
}
