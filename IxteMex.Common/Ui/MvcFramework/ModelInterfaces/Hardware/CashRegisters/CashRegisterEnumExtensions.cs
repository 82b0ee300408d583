/*
 * Converts cash register setting enums to display text, and maps the front-end
 * RestaurantPrintOption and TaxationSystem enums to and from their Brarovo.Data counterparts. Each
 * ConvertToString overload hands off to a static converter of matching name. The mapping methods
 * handle a fixed set of members and throw NotSupportedException for any other value. A new enum
 * member therefore needs a matching case here.
 */
using System;
using Brarovo.Data;
using IxteMex.Common.Ui.ValueConverters;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    public static class CashRegisterEnumExtensions
    {
        /// <summary>
        /// The display text comes from the named converter's static Convert; these overloads add no
        /// logic of their own.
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
        /// Maps None, Tape and TapeAndCr one to one onto NONE, TAPE and TAPE_AND_CR.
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
            }

            // Reached for any other value, including an undefined numeric value cast to the enum.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Checks the six known values in turn and maps each to the front-end member of matching
        /// name, such as SINGLETAXONIMPUTEDINCOME to SingleTaxOnImputedIncome. Anything else
        /// throws.
        /// </summary>
        public static TaxationSystem ConvertToFront(this Brarovo.Data.TaxationSystem source)
        {
            if (source == Brarovo.Data.TaxationSystem.COMMON)
            {
                return TaxationSystem.Common;
            }

            if (source == Brarovo.Data.TaxationSystem.PATENT)
            {
                return TaxationSystem.Patent;
            }

            if (source == Brarovo.Data.TaxationSystem.SIMPLIFIED1)
            {
                return TaxationSystem.Simplified1;
            }

            if (source == Brarovo.Data.TaxationSystem.SIMPLIFIED2)
            {
                return TaxationSystem.Simplified2;
            }

            if (source == Brarovo.Data.TaxationSystem.SINGLEAGRICULTURALTAX)
            {
                return TaxationSystem.SingleAgriculturalTax;
            }

            if (source == Brarovo.Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME)
            {
                return TaxationSystem.SingleTaxOnImputedIncome;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// The inverse of ConvertToFront for the same six members, so a value converted one way and
        /// then back comes out unchanged.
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
            }

            throw new NotSupportedException();
        }
    }
}
