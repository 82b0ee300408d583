using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface ICompoundItemTemplate
    {
        Guid Id { get; }
    }
}
