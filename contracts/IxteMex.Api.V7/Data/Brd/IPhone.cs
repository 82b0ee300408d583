using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IPhone
    {
        Boolean IsMain { get; }
        String Value { get; }
    }
}
