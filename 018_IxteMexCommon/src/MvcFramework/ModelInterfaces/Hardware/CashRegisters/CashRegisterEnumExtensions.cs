/*
 * Turns cash register setting values into display strings and translates RestaurantPrintOption and
 * TaxationSystem values to and from their Brarovo.Data counterparts. Each ConvertToString overload
 * passes its value to the static Convert method of a matching converter and returns that result
 * unchanged. The translation methods map member by member and throw NotSupportedException for any
 * value they do not list.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
    using IxteMex.Common.ValueConverters;

    /// <summary>
    /// Расширения для enum'ов фискальника.
    /// </summary>
    public static class CashRegisterEnumExtensions
    {
        #region CourierSettlementType

        /// <summary>
        /// Получить строковое представление из типа расчета с курьером.
        /// </summary>
        public static string ConvertToString(this CourierSettlementType type)
        {
            // Only the value is passed to the converter, so no culture is supplied here, and
            // whatever the converter returns for an unlisted value reaches the caller as is.
            return CashRegisterCourierSettlementTypeToStringConverter.Convert(type);
        }

        #endregion

        #region UploadScheme

        /// <summary>
        /// Получить строковое представление из схемы выгрузки данных.
        /// </summary>
        public static string ConvertToString(this UploadScheme uploadScheme)
        {
            return CashRegisterUploadSchemeToStringConverter.Convert(uploadScheme);
        }

        #endregion

        #region TaxationSystem

        /// <summary>
        /// Получить строковое представление из системы налогообложения
        /// </summary>
        public static string ConvertToString(this TaxationSystem taxationSystem)
        {
            return CashRegisterTaxationSystemToStringConverter.Convert(taxationSystem);
        }

        #endregion

        #region RestaurantPrintOption

        /// <summary>
        /// Получить строковое представление из <see cref="RestaurantPrintOption"/>.
        /// </summary>
        /// <param name="restaurantPrintOption">Значение <see cref="RestaurantPrintOption"/>.</param>
        public static string ConvertToString(this RestaurantPrintOption restaurantPrintOption)
        {
            return CashRegisterRestaurantPrintOptionToStringConverter.Convert(restaurantPrintOption);
        }

        #endregion

        /// <summary>
        /// Получить строковое представление из <see cref="CashRegisterCloseEncashmentSetup"/>.
        /// </summary>
        /// <param name="closeEncashmentSetup">Значение <see cref="CashRegisterCloseEncashmentSetup"/>.</param>
        public static string ConvertToString(this CashRegisterCloseEncashmentSetup closeEncashmentSetup)
        {
            return CashRegisterCloseEncashmentSetupToStringConverter.Convert(closeEncashmentSetup);
        }

        #region Converting methods to/from RestaurantPrintOption
        /// <summary>
        /// Преобразует в <see cref="Data.RestaurantPrintOption"/>.
        /// </summary>
        public static Brarovo.Data.RestaurantPrintOption ConvertToBrarovo(this RestaurantPrintOption source)
        {
            // Only None, Tape and TapeAndCr have counterparts; any other value, including a cast
            // integer outside the enum, throws rather than falling back to a default.
            switch (source)
            {
                case RestaurantPrintOption.None:
                    return Brarovo.Data.RestaurantPrintOption.NONE;
                case RestaurantPrintOption.Tape:
                    return Brarovo.Data.RestaurantPrintOption.TAPE;
                case RestaurantPrintOption.TapeAndCr:
                    return Brarovo.Data.RestaurantPrintOption.TAPE_AND_CR;
                default:
                    throw new System.NotSupportedException();
            }
        }
        #endregion

        #region Converting methods between TaxationSystem and Data.TaxationSystem
        /// <summary>
        /// Преобразует в <see cref="TaxationSystem"/>.
        /// </summary>
        public static TaxationSystem ConvertToFront(this Data.TaxationSystem source)
        {
            // The six values recognised here are the same six that ConvertToBrarovo produces, and
            // each maps back to the member it came from, so converting a TaxationSystem to
            // Brarovo.Data and back returns the starting value.
            if (source == Data.TaxationSystem.COMMON)
                return TaxationSystem.Common;
            if (source == Data.TaxationSystem.PATENT)
                return TaxationSystem.Patent;
            if (source == Data.TaxationSystem.SIMPLIFIED1)
                return TaxationSystem.Simplified1;
            if (source == Data.TaxationSystem.SIMPLIFIED2)
                return TaxationSystem.Simplified2;
            if (source == Data.TaxationSystem.SINGLEAGRICULTURALTAX)
                return TaxationSystem.SingleAgriculturalTax;
            if (source == Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME)
                return TaxationSystem.SingleTaxOnImputedIncome;
            // Reached for any source that matches none of the six comparisons; the exception
            // carries no message or value.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Преобразует в <see cref="Data.TaxationSystem"/>.
        /// </summary>
        public static Brarovo.Data.TaxationSystem ConvertToBrarovo(this TaxationSystem source)
        {
            // Mirrors ConvertToFront case for case. A new TaxationSystem member needs a case both
            // here and in ConvertToFront; otherwise this method throws NotSupportedException for
            // it.
            switch (source)
            {
                case TaxationSystem.Common:
                    return Data.TaxationSystem.COMMON;
                case TaxationSystem.Simplified1:
                    return Data.TaxationSystem.SIMPLIFIED1;
                case TaxationSystem.Simplified2:
                    return Data.TaxationSystem.SIMPLIFIED2;
                case TaxationSystem.SingleTaxOnImputedIncome:
                    return Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;
                case TaxationSystem.SingleAgriculturalTax:
                    return Data.TaxationSystem.SINGLEAGRICULTURALTAX;
                case TaxationSystem.Patent:
                    return Data.TaxationSystem.PATENT;
                default:
                    throw new System.NotSupportedException();
            }
        }
        #endregion
    }
}
