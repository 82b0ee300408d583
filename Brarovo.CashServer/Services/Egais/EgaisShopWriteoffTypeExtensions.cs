/*
 * Translates write-off types between the Brarovo.Data type, aliased here as
 * RmsEgaisShopWriteoffType, and the EgaisShopWriteoffType of this namespace, with one Convert
 * extension for each direction. Both overloads pair the same eleven values one to one, so a value
 * from that set converted there and back comes out unchanged. A value outside the set throws
 * instead of falling back to a default, so an unmapped write-off type cannot be passed on
 * silently.
 */
using System;
using System.ComponentModel;
using RmsEgaisShopWriteoffType = Brarovo.Data.EgaisShopWriteoffType;

namespace Brarovo.CashServer.Services.Egais {
    public static class EgaisShopWriteoffTypeExtensions {
        /// <summary>
        /// Tests the input with == against each source member in turn and returns at the first
        /// match; for example, SALES fails the first five tests and returns Sales at the sixth.
        /// </summary>
        public static EgaisShopWriteoffType Convert(this RmsEgaisShopWriteoffType rmsEgaisShopWriteoffType) {
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.MIXED)
                return EgaisShopWriteoffType.Mixed;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.CHECK)
                return EgaisShopWriteoffType.Check;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.OTHER)
                return EgaisShopWriteoffType.Other;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.PRODUCTION)
                return EgaisShopWriteoffType.Production;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.REDUCTION)
                return EgaisShopWriteoffType.Reduction;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.SALES)
                return EgaisShopWriteoffType.Sales;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.SEIZURE)
                return EgaisShopWriteoffType.Seizure;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.SHORTAGE)
                return EgaisShopWriteoffType.Shortage;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.SPOILAGE)
                return EgaisShopWriteoffType.Spoilage;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.TRANSPORT)
                return EgaisShopWriteoffType.Transport;
            if (rmsEgaisShopWriteoffType == RmsEgaisShopWriteoffType.COOKING)
                return EgaisShopWriteoffType.Cooking;

            // Reached only when the input equals none of the eleven members tested above; the
            // offending value is carried in the exception's ActualValue.
            throw new ArgumentOutOfRangeException(
                paramName: nameof(rmsEgaisShopWriteoffType),
                actualValue: rmsEgaisShopWriteoffType,
                message: "Unexpected egais shop writeoff type.");
        }

        /// <summary>
        /// The inverse of the overload above: each case returns the source member that the other
        /// method maps back to the same case.
        /// </summary>
        public static RmsEgaisShopWriteoffType Convert(this EgaisShopWriteoffType egaisShopWriteoffType) {
            switch (egaisShopWriteoffType) {
                case EgaisShopWriteoffType.Mixed:
                    return RmsEgaisShopWriteoffType.MIXED;
                case EgaisShopWriteoffType.Check:
                    return RmsEgaisShopWriteoffType.CHECK;
                case EgaisShopWriteoffType.Other:
                    return RmsEgaisShopWriteoffType.OTHER;
                case EgaisShopWriteoffType.Production:
                    return RmsEgaisShopWriteoffType.PRODUCTION;
                case EgaisShopWriteoffType.Reduction:
                    return RmsEgaisShopWriteoffType.REDUCTION;
                case EgaisShopWriteoffType.Sales:
                    return RmsEgaisShopWriteoffType.SALES;
                case EgaisShopWriteoffType.Seizure:
                    return RmsEgaisShopWriteoffType.SEIZURE;
                case EgaisShopWriteoffType.Shortage:
                    return RmsEgaisShopWriteoffType.SHORTAGE;
                case EgaisShopWriteoffType.Spoilage:
                    return RmsEgaisShopWriteoffType.SPOILAGE;
                case EgaisShopWriteoffType.Transport:
                    return RmsEgaisShopWriteoffType.TRANSPORT;
                case EgaisShopWriteoffType.Cooking:
                    return RmsEgaisShopWriteoffType.COOKING;

                // Catches integers cast to EgaisShopWriteoffType that name none of the eleven
                // cases, such as (EgaisShopWriteoffType)99; the exception reports that integer
                // together with the enum type.
                default:
                    throw new InvalidEnumArgumentException(
                        nameof(egaisShopWriteoffType),
                        (int) egaisShopWriteoffType,
                        typeof(EgaisShopWriteoffType));
            }
        }
    }
}
