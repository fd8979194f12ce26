using System.ComponentModel;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
    /// <summary>The schedule shared by the directory sync sources: whether and at what time of day they sync, and when they last did.</summary>
    public abstract class DesignerSyncSourceBase
    {
        protected DesignerSyncSourceBase(int syncHour, int syncMinute, string lastSynchronization, bool scheduleSync)
        {
            SyncHour = syncHour;
            SyncMinute = syncMinute;
            LastSynchronization = lastSynchronization;
            ScheduleSync = scheduleSync;
        }

        [FriendlyName("Scheduled Sync")]
        [Category("Schedule")]
        public bool ScheduleSync { get; set; }

        [FriendlyName("Hour")]
        [Category("Schedule")]
        public int SyncHour { get; set; }

        [FriendlyName("Minute")]
        [Category("Schedule")]
        public int SyncMinute { get; set; }

        [FriendlyName("Last Synchronization")]
        [Category("Schedule")]
        [ReadOnly(true)]
        public string LastSynchronization { get; set; }
    }
}
