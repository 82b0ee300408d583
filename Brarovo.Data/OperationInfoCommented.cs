/*
 * Extends OperationInfo with one free-text comment, set by the public constructor or the setter;
 * EmployeeScheduleItem uses it for its three penalty-cancel records.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("OperationInfoCommented"), PublicAPI]
    public class OperationInfoCommented : OperationInfo
    {
        private string comment;

        protected OperationInfoCommented()
        {
        }

        public OperationInfoCommented(string comment)
        {
            this.comment = comment;
        }

        public string Comment
        {
            get => this.comment;
            set => this.comment = value;
        }
    }
}
