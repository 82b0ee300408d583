/*
 * Read-only contract exposing a session's group, its Guid and an integer number.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public interface ICafeSessionProperties
    {
        IGroup Group { get; }
        Guid Id { get; }
        int Number { get; }
    }
}
