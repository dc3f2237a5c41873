using System;
using System.Collections;
using System.Text;

namespace DeviceConnections
{
    /// <summary>
    /// One interval of a day in a weekly time zone
    /// </summary>
    public class DayScheduleBlock
    {
        //-----------------------------
        // CONSTRUCTORS
        //-----------------------------
        /// <summary>
        /// Creates an empty interval
        /// </summary>
        public DayScheduleBlock()
        {
        }

        /// <summary>
        /// Creates the interval from startTime to endTime
        /// </summary>
        public DayScheduleBlock(TimeSpan startTime, TimeSpan endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        //-----------------------------
        // PROPERTIES
        //-----------------------------
        /// <summary>Start of the interval</summary>
        public TimeSpan StartTime { get; set; }

        /// <summary>End of the interval</summary>
        public TimeSpan EndTime { get; set; }

        //-----------------------------
        // METHODS
        //-----------------------------
        /// <summary>
        /// Writes a weekly time zone in the InBio timezone table's format: SunTime1=V\t... to SatTime3=V\t,
        /// where V = ((start hour*100 + start minute) &lt;&lt; 16) + (end hour*100 + end minute), 0 for no interval
        /// </summary>
        /// <param name="weekTimeZone">Maps a DayOfWeek to an ArrayList of up to three DayScheduleBlock</param>
        /// <returns></returns>
        public String GetTZStringZKInBio(Hashtable weekTimeZone)
        {
            StringBuilder output = new StringBuilder();

            for (Int32 day = 0; day < 7; day++)
            {
                ArrayList blocks = weekTimeZone[(DayOfWeek)day] as ArrayList;

                for (Int32 i = 0; i < 3; i++)
                {
                    Int32 value = 0;

                    if (blocks != null && i < blocks.Count)
                    {
                        DayScheduleBlock block = (DayScheduleBlock)blocks[i];
                        value = ((block.StartTime.Hours * 100 + block.StartTime.Minutes) << 16) + block.EndTime.Hours * 100 + block.EndTime.Minutes;
                    }
                    output.Append(((DayOfWeek)day).ToString().Substring(0, 3) + "Time" + (i + 1) + "=" + value + "\t");
                }
            }
            return output.ToString();
        }
    }
}
