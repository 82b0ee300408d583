using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;

namespace IxteMex.Model.DiscountItem
{
    /// <summary>
    /// A manual condition of a loyalty program of the order, shown as a discount button; active
    /// when the order has it applied.
    /// </summary>
    internal sealed class ManualConditionItemModel : IManualConditionItemModel
    {
        public ManualConditionItemModel(Guid id, string name, string programName, bool isActive, bool isDynamicDiscount)
        {
            Id = id;
            Name = name;
            ProgramName = programName;
            IsActive = isActive;
            IsDynamicDiscount = isDynamicDiscount;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string ProgramName { get; }

        public bool IsActive { get; }

        public bool IsDynamicDiscount { get; }
    }
}
