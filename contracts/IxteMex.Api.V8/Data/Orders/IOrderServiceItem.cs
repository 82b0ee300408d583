using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderServiceItem : IEntity, IOrderRootItem, IOrderServiceItemStub
    {
        Guid Id { get; }
    }
}
