using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IExternalCourier
    {
        String Comment { get; }
        String Name { get; }
        String Phone { get; }
    }
}
