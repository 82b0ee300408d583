/*
 * Street entry: name and city, whether the city may change, an addressing-system flag and input
 * validity.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IStreetModel : IDisposable
    {
        bool CanChangeCity { get; }
        bool UseUaeAddressingSystem { get; }
        string Title { get; }
        string Name { get; set; }
        ICity City { get; set; }
        bool IsValidInput { get; }
    }
}
