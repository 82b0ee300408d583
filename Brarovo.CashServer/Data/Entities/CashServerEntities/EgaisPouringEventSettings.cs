/*
 * Maps an excise status onto a pouring-event status with one static switch. Each supported value
 * is paired with the member of the same name in the other enum.
 */
using System;
using Brarovo.Data;
using Brarovo.CashServer.Services.Egais;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    internal class EgaisPouringEventSettings
    {
        public static EgaisPouringEventStatus ConvertExciseStatusToEgaisPouringEventStatus(ExciseStatus exciseStatus)
        {
            switch (exciseStatus)
            {
                case ExciseStatus.AcceptedSuccessfully:
                    return EgaisPouringEventStatus.AcceptedSuccessfully;
                case ExciseStatus.SentToEgaisServer:
                    return EgaisPouringEventStatus.SentToEgaisServer;
                case ExciseStatus.WaitingForOurCheckResult:
                    return EgaisPouringEventStatus.WaitingForOurCheckResult;
                case ExciseStatus.WaitingForSending:
                    return EgaisPouringEventStatus.WaitingForSending;
                // Any excise status other than the four mapped ones throws NotSupportedException
                // rather than getting a default. Adding an excise status therefore needs a new
                // case here.
                default:
                    throw new NotSupportedException(String.Format("Excise status {0} is not supported.", exciseStatus));
            }
        }
    }
}
