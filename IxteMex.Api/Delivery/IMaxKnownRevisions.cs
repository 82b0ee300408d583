using System;

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// The highest revisions the plugin has taken from the server, kept in its state storage.
    /// </summary>
    public interface IMaxKnownRevisions
    {
        Guid FrontDatabaseId { get; }

        int MaxServerKnownOrdersSyncRevision { get; }

        int MaxKnownServerRevision { get; }
    }
}
