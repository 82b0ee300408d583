/*
 * Enum-like class with exactly three shared instances, OK, INFO and WARN, each carrying its string
 * value and a description resource id. The constructor is private, so Parse and the static fields
 * always hand out these same objects, and reference comparison tells them apart.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Информация о режиме обратной совместимости сборочной карты */
    [DataClass( "AssemblyChartVersionWarning" )]
    [EnumClass]
    [PublicAPI]
    public class AssemblyChartVersionWarning : ILocalizableDescription
    {
        /** Всё окей */
        public static readonly AssemblyChartVersionWarning OK = new AssemblyChartVersionWarning( "OK" );

        /** Информационное сообщение */
        public static readonly AssemblyChartVersionWarning INFO = new AssemblyChartVersionWarning( "INFO" );

        /** Предупреждение */
        public static readonly AssemblyChartVersionWarning WARN = new AssemblyChartVersionWarning( "WARN" );

        private readonly String __value;
        private readonly String __descriptionResId;

        private AssemblyChartVersionWarning( String __value )
        {
            this.__value = __value;
            // For WARN this yields "ASSEMBLYCHARTVERSIONWARNING_DESCRIPTION_WARN".
            __descriptionResId = "ASSEMBLYCHARTVERSIONWARNING_DESCRIPTION_" + __value;
        }

        public static AssemblyChartVersionWarning Parse( String value )
        {
            // Matching is exact and case-sensitive. Any other string, including null, falls to
            // default and throws ArgumentException.
            switch ( value )
            {
                case "OK":
                    return OK;
                case "INFO":
                    return INFO;
                case "WARN":
                    return WARN;
                default:
                    throw new ArgumentException( "Undefined enum constant:" + value );
            }
        }

        public static AssemblyChartVersionWarning[] VALUES
        {
            // Builds a new array on each call, so a caller changing it does not affect others.
            get { return new[] { OK, INFO, WARN }; }
        }

        public String _Value
        {
            get { return __value; }
        }

        public string DescriptionResId
        {
            get { return __descriptionResId; }
        }

        /// <summary>
        /// Returns the same text Parse accepts, so ToString and Parse round-trip.
        /// </summary>
        public override String ToString()
        {
            return __value;
        }
    }
}
