/*
 * Event arguments naming which step finished and the status it ended with.
 */
using System;

namespace IXVEVO.CommonTypes.CSI
{
    public class CompletionEventData : EventArgs
    {
        public StatusEventType EventType { get; set; }
        public ReturnStatusType Status { get; set; }
    }
}
