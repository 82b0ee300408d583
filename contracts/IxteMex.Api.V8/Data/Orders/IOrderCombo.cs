using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCombo : IEntity, IOrderComboStub
    {
        string Name { get; set; }
        Dictionary<Guid, Guid> OrderRootItemsByGroups { get; set; }
    }
}
