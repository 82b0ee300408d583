/*
 * Enum-style class whose five shared instances each pair a string code with the entity Type it
 * stands for. Because the constructor is private, only these instances exist, so Parse returns the
 * same objects and reference comparison tells them apart. ToString returns the code, and Parse
 * maps that code back to the instance.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Типы внешних сущностей внешнего сервиса
    /// </summary>
    [DataClass("FranchiseOuterEntityType"), EnumClass]
    public class FranchiseOuterEntityType
    {
        /// <summary>
        /// Точка продажи
        /// </summary>
        public static readonly FranchiseOuterEntityType STORE = new FranchiseOuterEntityType("STORE", typeof(Store));

        /// <summary>
        /// Предприятие
        /// </summary>
        public static readonly FranchiseOuterEntityType DEPARTMENT =
            new FranchiseOuterEntityType("DEPARTMENT", typeof(Department));

        /// <summary>
        /// Центральный офис
        /// </summary>
        public static readonly FranchiseOuterEntityType CENTRAL_OFFICE =
            new FranchiseOuterEntityType("CENTRAL_OFFICE", typeof(CentralOffice));

        /// <summary>
        /// Центральный склад
        /// </summary>
        public static readonly FranchiseOuterEntityType CENTRAL_STORE =
            new FranchiseOuterEntityType("CENTRAL_STORE", typeof(CentralStore));

        /// <summary>
        /// Производство
        /// </summary>
        public static readonly FranchiseOuterEntityType MANUFACTURE =
            new FranchiseOuterEntityType("MANUFACTURE", typeof(Manufacture));

        /// <summary>
        /// The CLR type bound to the constant, for example typeof(Department) for DEPARTMENT; it is
        /// read through EntityClass.
        /// </summary>
        private readonly Type entityClass;

        private readonly string __value;

        /// <summary>
        /// Константы перечисления FranchiseOuterEntityType
        /// </summary>
        public static FranchiseOuterEntityType[] VALUES => new[]
        {
            STORE, DEPARTMENT, CENTRAL_OFFICE, CENTRAL_STORE, MANUFACTURE
        };

        /// <summary>
        /// Внутреннее значение константы перечисления
        /// </summary>
        /// <remarks>Это poperty "для внутреннего использования" и не должно использоваться явно</remarks>
        public string _Value => __value;

        /// <summary>
        /// Stores both arguments unchanged; each instance is built once, by its static field
        /// initializer.
        /// </summary>
        private FranchiseOuterEntityType(string __value, Type entityClass)
        {
            this.__value = __value;
            this.entityClass = entityClass;
        }

        /// <summary>
        /// Matches the exact, case-sensitive code; "store" or null falls to the default branch and
        /// throws ArgumentException with the value appended.
        /// </summary>
        public static FranchiseOuterEntityType Parse(string value)
        {
            switch (value)
            {
                case "STORE": return STORE;
                case "DEPARTMENT": return DEPARTMENT;
                case "CENTRAL_OFFICE": return CENTRAL_OFFICE;
                case "CENTRAL_STORE": return CENTRAL_STORE;
                case "MANUFACTURE": return MANUFACTURE;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Gives the code, not the type name, so Parse(x.ToString()) returns x for every constant;
        /// for example, "CENTRAL_STORE" maps back to CENTRAL_STORE.
        /// </summary>
        public override string ToString() => __value;

        public Type EntityClass => entityClass;
    }
}
