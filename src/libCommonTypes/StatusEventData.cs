/*
 * Event arguments carrying a progress message from the step named by EventType.
 */
using System;

namespace IXVEVO.CommonTypes.CSI
{
    public class StatusEventData : EventArgs
    {
        public StatusEventType EventType { get; set; }
        public string CurrentStatus { get; set; }
    }
}
