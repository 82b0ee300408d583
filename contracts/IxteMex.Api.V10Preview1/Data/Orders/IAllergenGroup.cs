using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IAllergenGroup
    {
        String Code { get; }
        String Name { get; }
    }
}
