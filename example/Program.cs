/*
 * Drives one InBio panel from the command line. It connects over Ethernet to the address in
 * args[0], writes each pin:card argument as a user authorized on door 1, reads the users back,
 * opens door 1 and prints the access log. Exit code 2 means no address was given, 1 means the
 * connection failed and 0 means the run finished.
 */
using System;
using System.Data;

namespace Example
{
    /// <summary>
    /// Does a host program's part with one InBio panel: Example.exe &lt;panel ip&gt; &lt;pin:card&gt;...
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Connects, adds each user with access to door 1, lists the users, opens door 1, prints the log
        /// </summary>
        public static Int32 Main(String[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Example.exe <panel ip> <pin:card>...");
                return 2;
            }

            ZKInBioConnector.ZKInBioConnector panel = new ZKInBioConnector.ZKInBioConnector("1", "Example panel", "", 0, args[0], 4370, true, 1, "", true, true, false, -1);
            // Both handlers are attached before connecting, so anything the connector reports from
            // then on is printed.
            panel.ErrorConnectingDevice += (sender, e) => Console.WriteLine("Error on {0} ({1}): {2}", e.Name, e.Ip, e.Error);
            panel.UserVerify += (sender, e) => Console.WriteLine("Swipe: user {0}, {1:yyyy-MM-dd HH:mm:ss}, event {2}", e.EnrollNumber, e.Date, e.EventType);

            if (!panel.ConnectEthernet())
            {
                Console.WriteLine("Cannot connect to the panel at " + args[0]);
                return 1;
            }
            Console.WriteLine("Connected to the panel at " + args[0]);

            for (Int32 i = 1; i < args.Length; i++)
            {
                // "7:123456" gives PIN 7 and card "123456". An argument without a colon makes
                // user[1] throw, and a non-numeric PIN makes Convert.ToInt32 throw.
                String[] user = args[i].Split(':');
                panel.SetUserInfo(Convert.ToInt32(user[0]), "", "", 0, true, user[1]);
                // Authorizes the PIN in time zone "1" on door 1.
                panel.SetUserAuthorize(user[0], "1", 1);
            }

            Console.WriteLine("Users on the panel:");
            foreach (DataRow row in panel.GetAllUserInfo().Rows)
            {
                Console.WriteLine("  PIN {0}, card {1}", row["EnrollNumber"], row["CardNumber"]);
            }

            Console.WriteLine("Door 1 opened for 5 s: " + panel.UnlockDoor(5, 1));

            // byPeriod is false, and the date bounds span the whole DateTime range.
            DataTable log = panel.GetGeneralLogData(false, DateTime.MinValue, DateTime.MaxValue);
            Console.WriteLine("Access log: {0} record(s)", log.Rows.Count);
            foreach (DataRow row in log.Rows)
            {
                Console.WriteLine("  PIN {0}, {1:yyyy-MM-dd HH:mm:ss}, verify mode {2}, event {3}", row["EnrollNumber"], row["Date"], row["VerifyMode"], row["EventType"]);
            }

            panel.Disconnect();
            return 0;
        }
    }
}
