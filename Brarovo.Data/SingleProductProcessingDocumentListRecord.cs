/*
 * Represents a row of a single-product processing document in lists, adding five nullable weight
 * figures to EditableDocumentListRecord. The constructor only forwards the twenty shared
 * arguments, so every weight is null until set through its property. WeightDifference,
 * AverageWeight and DeviationWeight are stored values, not derived from WeightIn and WeightOut, so
 * whoever fills the row must keep them consistent.
 */
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка в списке документа переработки единичной продукции
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("SingleProductProcessingDocumentListRecord")]
    public class SingleProductProcessingDocumentListRecord : EditableDocumentListRecord
    {
        /// <summary>
        /// Not recalculated when WeightIn or WeightOut change. For example, setting WeightIn to 10
        /// and WeightOut to 8 leaves this field null until a value is assigned to it.
        /// </summary>
        private decimal? weightDifference;
        private decimal? weightIn;
        private decimal? weightOut;
        private decimal? averageWeight;
        private decimal? deviationWeight;

        protected SingleProductProcessingDocumentListRecord() : base() { }

        /// <summary>
        /// Takes no weight parameters; every weight has to be assigned through its setter
        /// afterwards.
        /// </summary>
        public SingleProductProcessingDocumentListRecord(
            Guid? documentID,
            DateTime? date,
            string number,
            DocumentType type,
            bool processed,
            bool deleted,
            DateTime? dateCreated,
            DateTime? dateModified,
            User userCreated,
            User userModified,
            string comment,
            string documentSummary,
            User counteragent,
            Store storeFrom,
            Store storeTo,
            decimal? amount,
            decimal? sumWithoutNds,
            decimal? sum,
            bool isAutomatic,
            bool disableUserSaving)
            : 
            base(
                documentID,
                date,
                number,
                type,
                processed,
                deleted,
                dateCreated,
                dateModified,
                userCreated,
                userModified,
                comment,
                documentSummary,
                counteragent,
                storeFrom,
                storeTo,
                amount,
                sumWithoutNds,
                sum,
                isAutomatic,
                disableUserSaving)
        {
        }

        /// <summary>
        /// Разница массы входящей и исходящей продукции
        /// </summary>
        public decimal? WeightDifference
        {
            get
            {
                return weightDifference;
            }
            set
            {
                weightDifference = value;
            }
        }

        /// <summary>
        /// Входящая масса продукции
        /// </summary>
        public decimal? WeightIn
        {
            get
            {
                return weightIn;
            }
            set
            {
                weightIn = value;
            }
        }

        /// <summary>
        /// Исходящая масса продукции
        /// </summary>
        public decimal? WeightOut
        {
            get
            {
                return weightOut;
            }
            set
            {
                weightOut = value;
            }
        }

        /// <summary>
        /// Средняя масса продукции
        /// </summary>
        public decimal? AverageWeight
        {
            get
            {
                return averageWeight;
            }
            set
            {
                averageWeight = value;
            }
        }

        /// <summary>
        /// Отклонение массы продукции
        /// </summary>
        public decimal? DeviationWeight
        {
            get
            {
                return deviationWeight;
            }
            set
            {
                deviationWeight = value;
            }
        }
    }
}
