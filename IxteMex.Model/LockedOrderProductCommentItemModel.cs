/*
 * Immutable row for a comment attached to a product, holding only its text and a deleted flag that
 * LockedOrderInfoModel copies from the closed-order model.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    public sealed class LockedOrderProductCommentItemModel : ILockedOrderProductCommentItemModel
    {
        public LockedOrderProductCommentItemModel(string name, bool deleted)
        {
            this.name = name;
            this.deleted = deleted;
        }

        public string Name
        {
            get { return name; }
        }

        public bool Deleted
        {
            get { return deleted; }
        }

        private readonly string name;
        private readonly bool deleted;
    }
}
