using System;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderGuestItem : IOrderGuestItemStub
    {
        String Name { get; }
        Int32 Rank { get; }
    }
}
