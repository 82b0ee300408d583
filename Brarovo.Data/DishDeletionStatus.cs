/*
 * Implements dish deletion states as a closed class with three static instances. Each instance
 * holds its text value and a resource key formed from it, and Parse maps the text back to the
 * matching shared instance, so reference comparison between values works.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    [EnumClass]
    [DataClass("DishDeletionStatus")]
    public class DishDeletionStatus : LocalizableName<DishDeletionStatus> {

        /// <summary>
        /// Comparison is exact and case-sensitive. An unknown string, or null, ends in
        /// ArgumentException rather than a default state.
        /// </summary>
        public static DishDeletionStatus Parse(string value) {
            switch (value) {
                case "DELETED_WITHOUT_WRITEOFF":
                    return DELETED_WITHOUT_WRITEOFF;
                case "DELETED_WITH_WRITEOFF":
                    return DELETED_WITH_WRITEOFF;
                case "NOT_DELETED":
                    return NOT_DELETED;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

		public static readonly DishDeletionStatus DELETED_WITHOUT_WRITEOFF = new DishDeletionStatus("DELETED_WITHOUT_WRITEOFF");
		public static readonly DishDeletionStatus DELETED_WITH_WRITEOFF = new DishDeletionStatus("DELETED_WITH_WRITEOFF");
		public static readonly DishDeletionStatus NOT_DELETED = new DishDeletionStatus("NOT_DELETED");

		/// <summary>
		/// Lists the three instances in declaration order, in a new array on each read.
		/// </summary>
		public static DishDeletionStatus[] VALUES {
			get {
				return new DishDeletionStatus[] {
					DELETED_WITHOUT_WRITEOFF,
					DELETED_WITH_WRITEOFF,
					NOT_DELETED,
				};
			}
		}

		private readonly string __value;
		public string _Value {
			get {
				return __value;
			}
		}

		/// <summary>
		/// The constructor is private, so no states beyond the three static fields can be created.
		/// </summary>
		private DishDeletionStatus(string __value) {
			this.__value = __value;
			// For example, NOT_DELETED gets the resource key DISHDELETIONSTATUS_NAME_NOT_DELETED.
			this.__nameResId = "DISHDELETIONSTATUS_NAME_" + __value;
		}

		private readonly string __nameResId;
		public override string NameResId {
			get {
				return __nameResId;
			}
		}
    }
}
