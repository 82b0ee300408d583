/*
 * Bundles the outcome of an operation: the item it acted on, lists of error and warning texts, a
 * HasResults flag and a result object.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("OperationResult")]
	public class OperationResult
	{
        private object item;
        /// <summary>
        /// Neither constructor creates the two lists, so Errors and Warnings are null until
        /// assigned, and callers must check for null before adding to them.
        /// </summary>
        private List<string> errors;
        private List<string> warnings;
        /// <summary>
        /// Set separately from result, so HasResults can be true while Result is null, or the other
        /// way round.
        /// </summary>
        private bool hasResults;
        private object result;

        protected OperationResult()
        { }

        public OperationResult(object item, bool hasResults, object result)
        {
            this.item = item;
            this.hasResults = hasResults;
            this.result = result;
        }

        public object Item
        {
            get { return item; }
            set { item = value; }
        }

        public List<string> Errors
        {
            get { return errors; }
            set { errors = value; }
        }

        public List<string> Warnings
        {
            get { return warnings; }
            set { warnings = value; }
        }

        public bool HasResults
        {
            get { return hasResults; }
            set { hasResults = value; }
        }

        public object Result
        {
            get { return result; }
            set { result = value; }
        }
	}
}
