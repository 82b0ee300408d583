using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Guest as print templates see it.</summary>
    public interface IGuest {
        Guid GuestId { get; }
        string Name { get; }
        int OrderRank { get; }
        IEnumerable<IOrderItem> Items { get; }
    }
}
