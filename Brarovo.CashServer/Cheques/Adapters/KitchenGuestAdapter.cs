namespace Brarovo.CashServer.Cheques.Adapters
{
using System;

/// <summary>
/// Скрытый гость для фиксации проблемы блокирования таблиц кухонными заказами
/// </summary>
sealed class KitchenGuestAdapter : IGuestAdapter, IEquatable<KitchenGuestAdapter>
{
    /// <summary>
    /// A random id per instance; since there is one shared instance, every caller sees the same id
    /// within a process run.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();

    KitchenGuestAdapter()
    {
    }

    private static KitchenGuestAdapter instance;

    /// <summary>
    /// Lazy creation is not synchronised, so concurrent first access may create two instances with
    /// different ids.
    /// </summary>
    internal static KitchenGuestAdapter Instance => instance ?? (instance = new KitchenGuestAdapter());

    public bool Equals(KitchenGuestAdapter other)
    {
        if(ReferenceEquals(null, other))
            return false;
        if(ReferenceEquals(this, other))
            return true;
        // Equal only when ids match, which with a single instance amounts to reference equality.
        return Equals(other.Id, this.Id);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        if (obj.GetType() != typeof(KitchenGuestAdapter))
            return false;
        //При израсходовании IEquatable нужно переопределять Equals с object чтобы поиск в словаре работал с KitchenGuestAdapter
        return Equals((KitchenGuestAdapter)obj);
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }
}
}
