using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IExternalCourierService
    {
        Guid Id { get; }
        string Name { get; }
    }
}
