/*
 * Carries the outcome of checking a document: a validity flag that starts as true, a warning flag,
 * the document number that was checked, another suggested number, an error message and extra text.
 * Each private field is exposed by its own read-write property with no checks, so callers can set
 * any combination of values they need.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo;

namespace Brarovo.Data
{
    /// <summary>
    /// Результат валидации документов.
    /// </summary>
    [DataClass("DocumentValidationResult")]
    public class DocumentValidationResult
	{
        //valid по умолчанию true
        [HasDefaultValue]
        private bool valid = true;

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        /// <summary>
        /// Starts false and is independent of Valid, so a result can be valid and carry a warning
        /// at the same time.
        /// </summary>
        [HasDefaultValue]
        private bool warning;

        public bool Warning
        {
            get { return warning; }
            set { warning = value; }
        }

        private string documentNumber;

        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value; }
        }

        /// <summary>
        /// Set by callers next to DocumentNumber; nothing here links the two values or checks that
        /// they differ.
        /// </summary>
        private string otherSuggestedNumber;

        public string OtherSuggestedNumber
        {
            get { return otherSuggestedNumber; }
            set { otherSuggestedNumber = value; }
        }

        private string errorMessage;

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        private string additionalInfo;

        public string AdditionalInfo
        {
            get { return additionalInfo; }
            set { additionalInfo = value; }
        }
    }
}
