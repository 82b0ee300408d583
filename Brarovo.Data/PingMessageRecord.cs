/*
 * Data record for one ping message between two connection groups: its id, an optional parent id, a
 * date, a message type, its text, and the source and target groups. Values are stored and returned
 * as given, with no checks between them.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PingMessageRecord")]
    public class PingMessageRecord
    {
        private Guid? id;
        /// <summary>
        /// Stored as a bare Guid? rather than a reference to a record, so finding the parent means
        /// looking up the record whose Id matches.
        /// </summary>
        private Guid? parentId;
        private DateTime? date;
        private PingMessageType messageType;
        private string text;
        private ConnectionGroup sourceConnectionGroup;
        private ConnectionGroup targetConnectionGroup;

        /// <summary>
        /// Protected, so code other than derived types builds records only through the full
        /// constructor.
        /// </summary>
        protected PingMessageRecord()
        {
        }

        /// <summary>
        /// Keeps the ConnectionGroup references passed in, so later changes to those groups are
        /// visible through this record.
        /// </summary>
        public PingMessageRecord(Guid? id, Guid? parentId, DateTime? date, PingMessageType messageType, string text, ConnectionGroup sourceConnectionGroup, ConnectionGroup targetConnectionGroup)
        {
            this.id = id;
            this.parentId = parentId;
            this.date = date;
            this.messageType = messageType;
            this.text = text;
            this.sourceConnectionGroup = sourceConnectionGroup;
            this.targetConnectionGroup = targetConnectionGroup;
        }

        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        public Guid? ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }

        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        public PingMessageType MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public ConnectionGroup SourceConnectionGroup
        {
            get { return sourceConnectionGroup; }
            set { sourceConnectionGroup = value; }
        }

        public ConnectionGroup TargetConnectionGroup
        {
            get { return targetConnectionGroup; }
            set { targetConnectionGroup = value; }
        }
    }
}
