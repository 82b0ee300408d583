using System;

namespace IxteMex.Api.Data.Taxes
{
    public interface ITaxCategory
    {
        Guid Id { get; }
    }
}
