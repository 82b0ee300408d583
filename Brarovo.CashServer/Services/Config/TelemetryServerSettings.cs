/*
 * Immutable telemetry settings set through init: an enabled flag, a collector endpoint and an auth
 * token. Equality and hashing compare all three by value, and a null string counts as empty.
 */
using System;

namespace Brarovo.CashServer.Services.Config
{
    public sealed class TelemetryServerSettings : IEquatable<TelemetryServerSettings>
    {
        public bool TelemetryEnabled { get; init; }
        public string CollectorEndpoint { get; init; } = string.Empty;
        public string AuthToken { get; init; } = string.Empty;

        public bool Equals(TelemetryServerSettings other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // For example, an endpoint set to null equals one left at its default empty string.
            return TelemetryEnabled == other.TelemetryEnabled
                && (CollectorEndpoint ?? string.Empty) == (other.CollectorEndpoint ?? string.Empty)
                && (AuthToken ?? string.Empty) == (other.AuthToken ?? string.Empty);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is TelemetryServerSettings config && Equals(config);
        }

        public override int GetHashCode()
        {
            // Null strings are hashed as empty, which mirrors the equality rule above and avoids
            // calling GetHashCode on null.
            return (((TelemetryEnabled.GetHashCode() * 397)
                ^ (CollectorEndpoint ?? string.Empty).GetHashCode()) * 397)
                ^ (AuthToken ?? string.Empty).GetHashCode();
        }

        public static bool operator ==(TelemetryServerSettings left, TelemetryServerSettings right)
        {
            // With two arguments this resolves to the static object.Equals, which handles null
            // operands and reference identity before it calls the override.
            return Equals(left, right);
        }

        public static bool operator !=(TelemetryServerSettings left, TelemetryServerSettings right)
        {
            return !Equals(left, right);
        }
    }
}
