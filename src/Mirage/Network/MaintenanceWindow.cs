using System;

namespace Pelsara.Mirage.Network
{
    /// <summary>
    /// A planned server maintenance, in local time.
    /// </summary>
    public class MaintenanceWindow
    {
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }

        public MaintenanceWindow(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }
    }
}
