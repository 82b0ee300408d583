/*
 * Immutable row holding only a guest's name, created by LockedOrderInfoModel for guest entries
 * when guests are displayed.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    public sealed class LockedOrderItemGuestModel : ILockedOrderItemGuestModel, ILockedOrderItemModel
    {
        public string Name
        {
            get { return name; }
        }

        public LockedOrderItemGuestModel(string name)
        {
            this.name = name;
        }

        private readonly string name;
    }
}
