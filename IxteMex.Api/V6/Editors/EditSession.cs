extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using IxteMexApiV6::IxteMex.Api.Editors;

namespace IxteMex.Api.V6.Editors
{
    /// <summary>
    /// V6's edit session, after V7's and V5's: a numbered queue of edit actions that the
    /// operation service's SubmitChanges hands to EditSessionWriter. The V6 contract's
    /// IEditSession declares no queuing method, so only the members V6's files call stand here.
    /// </summary>
    [Serializable]
    public sealed class EditSession : IEditSession, IDisposable
    {
        /// <summary>
        /// Placeholders copy this value, so it identifies which session a placeholder came from.
        /// </summary>
        private readonly int number;
        private bool disposed;

        /// <summary>
        /// The ordered queue of requested changes; a placeholder refers to the action that created
        /// its object by position, so entries are only ever appended.
        /// </summary>
        private readonly List<IEditActionBase> editActions = new List<IEditActionBase>();

        public EditSession(int number)
        {
            this.number = number;
        }

        /// <summary>
        /// Only marks the session closed; from here on Actions throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }

        public int Number
        {
            get { return number; }
        }

        internal IReadOnlyList<IEditActionBase> Actions
        {
            get
            {
                if (disposed)
                {
                    throw new ObjectDisposedException("Edit session");
                }
                return editActions;
            }
        }
    }
}
