using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderModifierItem : IEntity, IOrderModifierItemStub
    {
        Guid Id { get; }
        IProduct Product { get; set; }
    }
}
