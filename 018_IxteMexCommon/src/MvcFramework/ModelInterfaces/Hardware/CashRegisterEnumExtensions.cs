/*
 * Turns the register enums into display strings and maps between the front enums and the
 * Brarovo.Data enums that share their names. The display strings come from static converter
 * classes. RestaurantPrintOption is mapped only toward Brarovo, while TaxationSystem is mapped
 * both ways. Each mapping throws NotSupportedException on any value it has no case for. Adding a
 * member to either side without extending these methods therefore fails only at run time, when
 * that value is first converted. Unqualified enum names here resolve to the front enums in this
 * namespace, not to the imported Brarovo.Data ones.
 */
using System;
using Brarovo.Data;
using IxteMex.Common.ValueConverters;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
    /// <summary>
    /// Display text for the register enums and mapping between the front enums and the
    /// Brarovo.Data enums of the same names.
    /// </summary>
    public static class CashRegisterEnumExtensions
    {
        /// <summary>
        /// The five ConvertToString overloads only forward to the matching static converter, which
        /// owns the text and its handling of undefined values.
        /// </summary>
        public static string ConvertToString(this CourierSettlementType type)
        {
            return CashRegisterCourierSettlementTypeToStringConverter.Convert(type);
        }

        public static string ConvertToString(this UploadScheme uploadScheme)
        {
            return CashRegisterUploadSchemeToStringConverter.Convert(uploadScheme);
        }

        public static string ConvertToString(this TaxationSystem taxationSystem)
        {
            return CashRegisterTaxationSystemToStringConverter.Convert(taxationSystem);
        }

        public static string ConvertToString(this RestaurantPrintOption restaurantPrintOption)
        {
            return CashRegisterRestaurantPrintOptionToStringConverter.Convert(restaurantPrintOption);
        }

        public static string ConvertToString(this CashRegisterCloseEncashmentSetup closeEncashmentSetup)
        {
            return CashRegisterCloseEncashmentSetupToStringConverter.Convert(closeEncashmentSetup);
        }

        /// <summary>
        /// Maps the three front print options one to one onto the Brarovo constants; a value
        /// outside them, such as (RestaurantPrintOption)3 cast from an int, falls to default and
        /// throws NotSupportedException.
        /// </summary>
        public static Brarovo.Data.RestaurantPrintOption ConvertToBrarovo(this RestaurantPrintOption source)
        {
            switch (source)
            {
                case RestaurantPrintOption.None:
                    return Brarovo.Data.RestaurantPrintOption.NONE;
                case RestaurantPrintOption.Tape:
                    return Brarovo.Data.RestaurantPrintOption.TAPE;
                case RestaurantPrintOption.TapeAndCr:
                    return Brarovo.Data.RestaurantPrintOption.TAPE_AND_CR;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Compares the source with == against each of the six Brarovo values in turn and returns
        /// the front value of the same name for the first match; a value equal to none of them
        /// throws NotSupportedException.
        /// </summary>
        public static TaxationSystem ConvertToFront(this Brarovo.Data.TaxationSystem source)
        {
            if (source == Brarovo.Data.TaxationSystem.COMMON)
                return TaxationSystem.Common;
            if (source == Brarovo.Data.TaxationSystem.PATENT)
                return TaxationSystem.Patent;
            if (source == Brarovo.Data.TaxationSystem.SIMPLIFIED1)
                return TaxationSystem.Simplified1;
            if (source == Brarovo.Data.TaxationSystem.SIMPLIFIED2)
                return TaxationSystem.Simplified2;
            if (source == Brarovo.Data.TaxationSystem.SINGLEAGRICULTURALTAX)
                return TaxationSystem.SingleAgriculturalTax;
            if (source == Brarovo.Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME)
                return TaxationSystem.SingleTaxOnImputedIncome;
            throw new NotSupportedException();
        }

        /// <summary>
        /// Inverse of ConvertToFront: each of the six front values maps to the Brarovo value of the
        /// same name, so ConvertToFront(ConvertToBrarovo(x)) returns x for every defined member,
        /// and anything else throws.
        /// </summary>
        public static Brarovo.Data.TaxationSystem ConvertToBrarovo(this TaxationSystem source)
        {
            switch (source)
            {
                case TaxationSystem.Common:
                    return Brarovo.Data.TaxationSystem.COMMON;
                case TaxationSystem.Simplified1:
                    return Brarovo.Data.TaxationSystem.SIMPLIFIED1;
                case TaxationSystem.Simplified2:
                    return Brarovo.Data.TaxationSystem.SIMPLIFIED2;
                case TaxationSystem.SingleTaxOnImputedIncome:
                    return Brarovo.Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;
                case TaxationSystem.SingleAgriculturalTax:
                    return Brarovo.Data.TaxationSystem.SINGLEAGRICULTURALTAX;
                case TaxationSystem.Patent:
                    return Brarovo.Data.TaxationSystem.PATENT;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
