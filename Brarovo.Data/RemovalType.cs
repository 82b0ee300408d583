using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.Framework.Data;
namespace Brarovo.Data
{
    /// <summary>
    /// Class for removal types
    /// </summary>
    [RootEntity]
    [DataClass("RemovalType")]
    public class RemovalType : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Constructor for RPC.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.", false)]
        public RemovalType() // for rpc
        {
        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="id">Unique Id of item.</param>
        /// <param name="name">Localizable name of item.</param>
        /// <param name="account">Account for transactions.</param>
        /// <param name="reasonRequired">Write-Off reason required?</param>
        public RemovalType(Guid id, LocalizableValue name, Account account, bool reasonRequired)
            : base(id, name)
        {
            // The account is kept as given and may be null; neither this constructor nor the
            // Account setter checks it.
            this.account = account;
            // Only this constructor sets the reason flag; the two-argument constructor leaves it
            // false.
            this.reasonRequired = reasonRequired;
        }

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="id">Unique Id of item.</param>
        /// <param name="name">Localizable name of item.</param>
        public RemovalType(Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        /// For completed operations.
        /// </summary>
        public Account Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// Enable transfer to current cafe .
        /// </summary>
        public bool CanWriteoffToCafe
        {
            get { return canWriteoffToCafe; }
            set { canWriteoffToCafe = value; }
        }

        /// <summary>
        /// Enable transfer to waiter.
        /// </summary>
        public bool CanWriteoffToWaiter
        {
            get { return canWriteoffToWaiter; }
            set { canWriteoffToWaiter = value; }
        }

        /// <summary>
        /// Enable transfer to user.
        /// </summary>
        public bool CanWriteoffToUser
        {
            get { return canWriteoffToUser; }
            set { canWriteoffToUser = value; }
        }

        /// <summary>
        /// Write-Off reason required?
        /// </summary>
        public bool ReasonRequired
        {
            get { return reasonRequired; }
            set { reasonRequired = value; }
        }

        /// <summary>
        /// Operator can select this removal type manually?
        /// </summary>
        public bool Manual
        {
            get { return manual; }
            set { manual = value; }
        }

        /// <summary>
        /// Additional comment.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Departaments (to support old printing sets).
        /// </summary>
        public HashSet<DepartmentEntity> Departments
        {
            get { return departments; }
            set { departments = value; }
        }

        #region members

        private Account account;

        /// <summary>
        /// The three write-off target flags carry HasDefaultValue and start false, so a new type
        /// permits no target until one is switched on.
        /// </summary>
        [HasDefaultValue]
        private bool canWriteoffToCafe;

        [HasDefaultValue]
        private bool canWriteoffToWaiter;

        [HasDefaultValue]
        private bool canWriteoffToUser;

        /// <summary>
        /// This field has no HasDefaultValue, unlike the flags around it.
        /// </summary>
        private bool reasonRequired;

        /// <summary>
        /// Manual starts true here, so types built by either constructor are selectable by the
        /// operator unless cleared.
        /// </summary>
        [HasDefaultValue]
        private bool manual = true;

        private string comment;

        /// <summary>
        /// Stays null until assigned; no constructor creates the set, so callers must allow for
        /// null.
        /// </summary>
        private HashSet<DepartmentEntity> departments;

        #endregion
    }
}
