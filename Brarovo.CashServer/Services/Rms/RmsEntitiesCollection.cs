/*
 * Data contracts for exchanging entities in pages. A collection carries wrapped entities, a
 * revision and a position to continue from. That position is built only through the two factory
 * methods, because its constructor is private.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Rms
{
    [DataContract]
    internal sealed class RmsEntitiesCollection
    {
        [DataMember]
        public RmsEntityWrapper[] Entities { get; set; }

        [DataMember]
        public ExchangeContinuationPosition ContinuationPosition { get; set; }

        [DataMember]
        public int Revision { get; set; }
    }

    [DataContract]
    internal sealed class ExchangeContinuationPosition
    {
        [DataMember]
        public int Revision { get; set; }

        [DataMember]
        public System.Guid Id { get; set; }

        private ExchangeContinuationPosition()
        {
            
        }

        public static ExchangeContinuationPosition StartFrom(int revision)
        {
            // Starts just past the given revision. For example, StartFrom(7) yields Revision 8
            // with an empty Id.
            return new ExchangeContinuationPosition { Revision = revision + 1 };
        }

        public static ExchangeContinuationPosition ContinueFrom(int revision, System.Guid id)
        {
            return new ExchangeContinuationPosition { Revision = revision, Id = id };
        }
    }
}
