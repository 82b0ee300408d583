/*
 * Abstract base for penalty types whose amount is worked out by a calculation strategy. It adds
 * only the CalcStrategy choice to what PenaltyOrBonusType holds. Both constructors pass their
 * arguments to the base unchanged and leave calcType unset.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Базовый класс автоматического типа штрафа
    /// </summary>
    [DataClass("AutoPenaltyType")]
    public abstract class AutoPenaltyType : PenaltyOrBonusType
    {
        /// <summary>
        /// No constructor here sets this field, so it keeps its default until CalcType is assigned.
        /// </summary>
        private CalcStrategy calcType;

        protected AutoPenaltyType()
        {
        }

        protected AutoPenaltyType(
            Guid id,
            LocalizableValue name,
            LocalizableValue notation,
            LocalizableValue comment,
            decimal? sum)
            : base(id, name, notation, comment, sum)
        {
        }

        protected AutoPenaltyType(
            Guid id,
            LocalizableValue name,
            LocalizableValue notation,
            LocalizableValue comment)
            : base(id, name, notation, comment)
        {
        }

        /// <summary>
        /// Основание (алгоритм) для вычисления штрафа
        /// </summary>
        public CalcStrategy CalcType
        {
            get
            {
                return calcType;
            }
            set
            {
                calcType = value;
            }
        }
    }
}
