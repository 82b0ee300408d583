/*
 * Defines six query parameters as shared static instances, each pairing a constant name with a
 * separate code string. The constant name is what Parse reads and what _Value returns, and it also
 * builds the localization resource id; the code is kept only for Code. Parse looks up by name, not
 * by code: Parse("BY_INN") returns BY_INN, whose Code is "ИНН", while Parse("ИНН") throws.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Параметр запроса ЕГАИС
    /// </summary>
    [DataClass("EgaisQueryParameter")]
    [EnumClass]
    public class EgaisQueryParameter : LocalizableName<EgaisQueryParameter>
    {
        /// <summary>
        /// По коду
        /// </summary>
        public static readonly EgaisQueryParameter BY_CODE = new EgaisQueryParameter("BY_CODE", "КОД");

        /// <summary>
        /// По ФСРАР-ИД
        /// </summary>
        public static readonly EgaisQueryParameter BY_FSRAR_ID = new EgaisQueryParameter("BY_FSRAR_ID", "СИО");

        /// <summary>
        /// По ИНН
        /// </summary>
        public static readonly EgaisQueryParameter BY_INN = new EgaisQueryParameter("BY_INN", "ИНН");

        /// <summary>
        /// По форме 2
        /// </summary>
        public static readonly EgaisQueryParameter BY_FORM2 = new EgaisQueryParameter("BY_FORM2", "ФОРМА2");

        /// <summary>
        /// По общепиту
        /// </summary>
        public static readonly EgaisQueryParameter BY_CATERING = new EgaisQueryParameter("BY_CATERING", "ОБЩЕПИТ");

        /// <summary>
        /// По регистрационному номеру ТТН
        /// </summary>
        public static readonly EgaisQueryParameter BY_WB_REG_ID = new EgaisQueryParameter("BY_WB_REG_ID", "WBREGID");

        /// <summary>
        /// Second constructor argument, such as "WBREGID" for BY_WB_REG_ID; nothing in this class
        /// looks an instance up by it.
        /// </summary>
        private readonly String code;
        private readonly String __value;
        private readonly String __nameResId;

        /// <summary>
        /// Private, so the six static fields are the only instances; BY_FORM2 gets the resource id
        /// EGAISQUERYPARAMETER_NAME_BY_FORM2 and the code "ФОРМА2".
        /// </summary>
        private EgaisQueryParameter(String __value, String code)
        {
            this.__value = __value;
            this.__nameResId = "EGAISQUERYPARAMETER_NAME_" + __value;
            this.code = code;
        }

        /// <summary>
        /// Case-sensitive match on the constant name; null or any unknown string throws
        /// ArgumentException.
        /// </summary>
        public static EgaisQueryParameter Parse(String value)
        {
            switch (value)
            {
                case "BY_CODE":
                    return BY_CODE;
                case "BY_FSRAR_ID":
                    return BY_FSRAR_ID;
                case "BY_INN":
                    return BY_INN;
                case "BY_FORM2":
                    return BY_FORM2;
                case "BY_CATERING":
                    return BY_CATERING;
                case "BY_WB_REG_ID":
                    return BY_WB_REG_ID;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array in declaration order on each read, so callers may modify it without
        /// affecting others.
        /// </summary>
        public static EgaisQueryParameter[] VALUES
        {
            get
            {
                return new EgaisQueryParameter[] { BY_CODE, BY_FSRAR_ID, BY_INN, BY_FORM2, BY_CATERING, BY_WB_REG_ID };
            }
        }

        public String _Value { get { return __value; } }

        public override String NameResId { get { return __nameResId; } }

        public String Code
        {
            get
            {
                return code;
            }
        }
    }
}
