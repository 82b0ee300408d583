/*
 * Converts excise statuses between the cash server and the API in both directions: ToApi uses a
 * lookup table and FromApi a switch, and both cover the same four pairs.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Egais;
using IxteMex.Api.Data.Egais;

using CashServerExciseStatus = Brarovo.CashServer.Services.Egais.ExciseStatus;
using ApiExciseStatus = IxteMex.Api.Data.Egais.ExciseStatus;

namespace IxteMex.Api.V10.Extensions
{
    [CLSCompliant(false)]
    internal static class ExciseStatusExtensions
    {
        /// <summary>
        /// Indexer lookup, so a server status outside the table throws KeyNotFoundException.
        /// </summary>
        public static ApiExciseStatus ToApi(this CashServerExciseStatus exciseStatus)
            => ServerExciseStatusToApiExciseStatus[exciseStatus];

        public static CashServerExciseStatus FromApi(this ApiExciseStatus exciseStatus)
        {
            switch (exciseStatus)
            {
                case (ApiExciseStatus.ReceivedAlreadyRegistered):
                    return CashServerExciseStatus.ReceivedAlreadyRegistered;
                // The only renamed pair: the API's ReceivedNew is the server's Received, and the
                // table below maps it back the same way.
                case ApiExciseStatus.ReceivedNew:
                    return CashServerExciseStatus.Received;
                case ApiExciseStatus.Consumed:
                    return CashServerExciseStatus.Consumed;
                case ApiExciseStatus.SendingToCheque:
                    return CashServerExciseStatus.SendingToCheque;
                // Any API value not listed above, including an undefined number cast into the
                // enum, throws NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Its keys and values must stay in step with the switch in FromApi for a round trip to
        /// return the starting status.
        /// </summary>
        private static readonly IDictionary<CashServerExciseStatus, ApiExciseStatus> ServerExciseStatusToApiExciseStatus = new Dictionary<CashServerExciseStatus, ApiExciseStatus>
        {
            {CashServerExciseStatus.ReceivedAlreadyRegistered, ApiExciseStatus.ReceivedAlreadyRegistered},
            {CashServerExciseStatus.Received, ApiExciseStatus.ReceivedNew},
            {CashServerExciseStatus.Consumed, ApiExciseStatus.Consumed},
            {CashServerExciseStatus.SendingToCheque, ApiExciseStatus.SendingToCheque}
        };
    }
}
