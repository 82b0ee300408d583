/*
 * Wraps an order guest as an IGuestAdapter with value equality: two adapters are equal when their
 * wrapped guests are equal, and the hash comes from the guest, so separate adapters for one guest
 * act as one dictionary key.
 */
namespace Brarovo.CashServer.Cheques.Adapters
{
    using Brarovo.Framework.Data;
    using Brarovo.CashServer.Services.Data;
using System;

sealed class GuestAdapter : IGuestAdapter, IEquatable<GuestAdapter>
{
    private readonly IBaseOrderGuest guest;

    public Guid Id => this.guest.Id;

    internal GuestAdapter(IBaseOrderGuest guest)
    {
        if(guest == null)
            throw new ArgumentNullException(nameof(guest));

        this.guest = guest;
    }

    public bool Equals(GuestAdapter other)
    {
        if(ReferenceEquals(null, other))
            return false;
        if(ReferenceEquals(this, other))
            return true;
        return Equals(other.guest, this.guest);
    }

    public override bool Equals(object obj)
    {
        if(ReferenceEquals(null, obj))
            return false;
        if(ReferenceEquals(this, obj))
            return true;
        // Requires an exact type match, so other IGuestAdapter types never equal a GuestAdapter.
        if(obj.GetType() != typeof(GuestAdapter))
            return false;
        //При израсходовании IEquatable нужно переопределять Equals с object чтобы поиск в словаре работал с GuestAdapter
        return Equals((GuestAdapter)obj);
    }

    public override int GetHashCode()
    {
        return this.guest.GetHashCode();
    }
}
}
