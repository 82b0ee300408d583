/*
 * Settings container for a set of EGAIS connections, plus flags for unsealing write-offs,
 * automatic sending, a send interval, a stop-updating time and a mark retention period. Every
 * field except the connection set can be changed through a property; the set is created once, and
 * only its contents can change.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EgaisConnectionsSettings")]
    public class EgaisConnectionsSettings
    {
        /// <summary>
        /// Readonly and initialized inline, so Connections never returns null, and callers add or
        /// remove entries instead of replacing the set.
        /// </summary>
        [NotNullField,HasDefaultValue] 
        private readonly HashSet<EgaisConnectionSettings> connections = new HashSet<EgaisConnectionSettings>();
        [HasDefaultValue]
        private bool unsealMarkedWriteoffFromStore;
        [HasDefaultValue]
        private bool unsealUnmarkedWriteoffFromStore;
        private TimeSpan? stopUpdatingTime;
        [HasDefaultValue]
        private bool autoSend;
        [HasDefaultValue]
        private bool autoSendToday;
        /// <summary>
        /// Starts at 32 minutes under either constructor unless a setter changes it.
        /// </summary>
        [HasDefaultValue]
        private int pendingDocumentsSendIntervalMinutes = 32;
        private int markKeepDays;
        /// <summary>
        /// Initialized to true, unlike the other bool flags, which start false.
        /// </summary>
        [HasDefaultValue]
        private bool rmsManagedConnection = true;

        public EgaisConnectionsSettings()
        {
        }

        /// <summary>
        /// Takes only markKeepDays, and all other fields keep their initializers; the parameterless
        /// constructor leaves markKeepDays at 0.
        /// </summary>
        public EgaisConnectionsSettings(int markKeepDays)
        {
            this.markKeepDays = markKeepDays;
        }

        public bool RmsManagedConnection
        {
            get => rmsManagedConnection;
            set => rmsManagedConnection = value;
        }

        public HashSet<EgaisConnectionSettings> Connections => connections;

        public bool UnsealMarkedWriteoffFromStore
        {
            get => unsealMarkedWriteoffFromStore;
            set => unsealMarkedWriteoffFromStore = value;
        }

        public bool UnsealUnmarkedWriteoffFromStore
        {
            get => unsealUnmarkedWriteoffFromStore;
            set => unsealUnmarkedWriteoffFromStore = value;
        }

        public TimeSpan? StopUpdatingTime
        {
            get => stopUpdatingTime;
            set => stopUpdatingTime = value;
        }

        public bool AutoSend
        {
            get => autoSend;
            set => autoSend = value;
        }

        public bool AutoSendToday
        {
            get => autoSendToday;
            set => autoSendToday = value;
        }

        public int PendingDocumentsSendIntervalMinutes
        {
            get => pendingDocumentsSendIntervalMinutes;
            set => pendingDocumentsSendIntervalMinutes = value;
        }

        public int MarkKeepDays
        {
            get => markKeepDays;
            set => markKeepDays = value;
        }
    }
}
