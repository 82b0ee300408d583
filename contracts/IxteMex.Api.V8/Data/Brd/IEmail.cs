using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IEmail
    {
        String Comment { get; }
        Boolean IsMain { get; }
        String Value { get; }
    }
}
