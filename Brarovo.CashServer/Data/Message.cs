/*
 * Message stored in the Messages table. Each message has a text, sender, optional checker id,
 * receive and expire times, a type and an unread flag. The public constructor gives each new
 * message a fresh Guid and sends the data through a private constructor. That constructor rejects
 * a null text or sender and cuts the strings to their column sizes. AsRead returns a read copy
 * that keeps the same Id.
 */
namespace Brarovo.CashServer.Data
{
    [global::LinqToDB.Mapping.TableAttribute(Name = "Messages")]
    [Brarovo.CashServer.LinqToDB.AdoNetHelpers.GenerateAdoNetHelpers]
    public sealed class Message : global::Brarovo.CashServer.Services.IMessage
    {
        /// <summary>
        /// The first mapping is the default one; the SQLite one stores the Guid as TEXT with a
        /// case-insensitive collation.
        /// </summary>
        [global::LinqToDB.Mapping.ColumnAttribute(IsPrimaryKey = true)]
        [global::LinqToDB.Mapping.ColumnAttribute(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public System.Guid Id { get; set; }

        [global::LinqToDB.Mapping.ColumnAttribute(DbType = "nvarchar(2000)", CanBeNull = true)]
        public string Text { get; set; }

        [global::LinqToDB.Mapping.ColumnAttribute(DbType = "nvarchar(100)", CanBeNull = true)]
        public string CheckerId { get; set; }

        [global::LinqToDB.Mapping.ColumnAttribute(DbType = "nvarchar(100)", CanBeNull = true)]
        public string Sender { get; set; }

        [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false)]
        public System.DateTime ReceiveTime { get; set; }

        [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false)]
        public System.DateTime ExpireTime { get; set; }
        
        [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false)]
        public global::Brarovo.CashServer.Services.Data.MessageType Type { get; set; }

        [global::LinqToDB.Mapping.ColumnAttribute(CanBeNull = false)]
        public bool IsUnread { get; set; }

        public Message()
        {
        }

        /// <summary>
        /// The isNew argument becomes IsUnread.
        /// </summary>
        public Message(
            string text, 
            string sender,
            string checkerId,
            System.DateTime receiveTime, 
            System.DateTime expireTime, 
            global::Brarovo.CashServer.Services.Data.MessageType type, 
            bool isNew)
            : this(System.Guid.NewGuid(), text, sender, checkerId, receiveTime, expireTime, type, isNew)
        {
        }

        /// <summary>
        /// Text and sender are required; checkerId may be null and stays null.
        /// </summary>
        private Message(System.Guid id, string text, string sender, string checkerId, System.DateTime receiveTime,
            System.DateTime expireTime, global::Brarovo.CashServer.Services.Data.MessageType type,
            bool isUnread)
        {
            if (text == null)
                throw new System.ArgumentNullException("text");
            if (sender == null)
                throw new System.ArgumentNullException("sender");

            Id = id;
            // The limits match the nvarchar sizes of the columns. For example, a 2500-character
            // text keeps its first 2000 characters, and a 120-character sender keeps its first
            // 100.
            Text = GetSubstring(text, 2000);
            Sender = GetSubstring(sender, 100);
            CheckerId = GetSubstring(checkerId, 100);
            ReceiveTime = receiveTime;
            ExpireTime = expireTime;
            Type = type;
            IsUnread = isUnread;
        }

        /// <summary>
        /// Returns null for null, the first length characters of a longer string, and a shorter or
        /// equal string as it is.
        /// </summary>
        private static string GetSubstring(string text, int length)
        {
            if (text == null)
                return null;

            if (text.Length > length)
                return text.Substring(0, length);
            else
                return text;
        }

        /// <summary>
        /// Builds a new object instead of changing this one, so a caller holding the original still
        /// sees it as unread. When the message is already read, the same instance is returned.
        /// </summary>
        public Message AsRead()
        {
            if (IsUnread)
                return new Message(Id, Text, Sender, CheckerId, ReceiveTime, ExpireTime, Type, false);

            return this;
        }
    }
}
