/*
 * Converts the personal-data status between the front-end enum and the server type, aliased as
 * ServerPersonalDataStatus, one to one over Provided, Anonymized and None. An unknown value throws
 * in either direction. Going to the server it throws InvalidEnumArgumentException; coming back it
 * throws ArgumentOutOfRangeException.
 */
using System;
using System.ComponentModel;
using ServerPersonalDataStatus = Brarovo.Data.PersonalDataStatus;

namespace Brarovo.CashServer.Services.Data
{
    public static class PersonalDataExtensions
    {
        public static ServerPersonalDataStatus ToServerStatus(this PersonalDataStatus status)
        {
            switch (status)
            {
                case PersonalDataStatus.Provided:
                    return ServerPersonalDataStatus.PROVIDED;
                case PersonalDataStatus.Anonymized:
                    return ServerPersonalDataStatus.ANONYMIZED;
                case PersonalDataStatus.None:
                    return ServerPersonalDataStatus.NONE;
                default:
                    // The exception reports the numeric value and the enum type.
                    throw new InvalidEnumArgumentException("status", (int) status, typeof (PersonalDataStatus));
            }
        }

        public static PersonalDataStatus ToFrontStatus(this ServerPersonalDataStatus status)
        {
            // The checks run in a fixed order and the first match returns. A value matching none
            // falls through to the throw, with its ToString text as the message.
            if (status.Equals(ServerPersonalDataStatus.PROVIDED))
                return PersonalDataStatus.Provided;
            if (status.Equals(ServerPersonalDataStatus.ANONYMIZED))
                return PersonalDataStatus.Anonymized;
            if (status.Equals(ServerPersonalDataStatus.NONE))
                return PersonalDataStatus.None;
            throw new ArgumentOutOfRangeException("status", status.ToString());
        }
    }
}
