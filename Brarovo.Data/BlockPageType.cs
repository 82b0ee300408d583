using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Типы экрана блокировки
    /// </summary>
    [DataClass("BlockPageType")]
    [EnumClass]
    public class BlockPageType : LocalizableName<BlockPageType>
    {
        #region enum constants

        /// <summary>
        /// Страница входа
        /// </summary>
        public static readonly BlockPageType LOGIN = new BlockPageType("LOGIN");

        /// <summary>
        /// Страница со схемой
        /// </summary>
        public static readonly BlockPageType SCHEMA = new BlockPageType("SCHEMA");

        /// <summary>
        /// Страница со столами
        /// </summary>
        public static readonly BlockPageType TABLES = new BlockPageType("TABLES");

        #endregion

        /// <summary>
        /// Константы перечисления BlockPageType
        /// </summary>
        public static BlockPageType[] VALUES => new[] {
			LOGIN,
			SCHEMA,
			TABLES
		};

        private readonly string __value;

        private readonly string __nameResId;

        /// <summary>
        /// Builds the resource key from the code value. LOGIN gives "BLOCKPAGETYPE_NAME_LOGIN", so
        /// renaming a value also renames its key.
        /// </summary>
        private BlockPageType(string __value)
        {
            this.__value = __value;
            __nameResId = "BLOCKPAGETYPE_NAME_" + __value;
        }

        /// <summary>
        /// Внутреннее значение константы перечисления
        /// </summary>
        /// <remarks>Это poperty "для внутреннего использования" и не должно использоваться явно</remarks>
        public string _Value => __value;

        public override string NameResId => __nameResId;

        /// <summary>
        /// Exact, case-sensitive match. Unknown strings and null throw ArgumentException.
        /// </summary>
        public static BlockPageType Parse(string value)
        {
            switch (value)
            {
                case "LOGIN": return LOGIN;
                case "SCHEMA": return SCHEMA;
                case "TABLES": return TABLES;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
    }
}
