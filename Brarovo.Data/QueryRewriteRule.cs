/*
 * Holds a query rewrite rule as an Entity: a pattern, its replacement, a comment and a deleted
 * flag that the summary describes as deactivation. Comment, pattern and replacement start as empty
 * strings, and their setters reject null.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	///   Правило переписывания запросов.
	/// </summary>
	[DataClass("QueryRewriteRule")]
	public class QueryRewriteRule : Entity {
		/// <summary>
		/// Marks the rule as deactivated without removing it; the four-argument constructor leaves
		/// it false.
		/// </summary>
		private bool deleted;

		[NotNullField]
		[HasDefaultValue]
		private string comment = "";

		[NotNullField]
		[HasDefaultValue]
		private string pattern = "";

		[NotNullField]
		[HasDefaultValue]
		private string replacement = "";

		protected QueryRewriteRule() {}

		public QueryRewriteRule(Guid id, bool deleted, string comment, string pattern, string replacement) : base(id) {
			this.deleted = deleted;
			this.comment = comment;
			this.pattern = pattern;
			this.replacement = replacement;
		}

		/// <summary>
		/// Same as the five-argument overload, with deleted left false.
		/// </summary>
		public QueryRewriteRule(Guid id, string comment, string pattern, string replacement) : base(id) {
			this.comment = comment;
			this.pattern = pattern;
			this.replacement = replacement;
		}

		/// <summary>
		///   Правило деактивировано?
		/// </summary>
		public bool Deleted {
			get { return deleted; }
			set { deleted = value; }
		}

		/// <summary>
		///   Комментарий к правилу.
		/// </summary>
		public string Comment {
			get { return comment; }
			// Null throws ArgumentNullException, which keeps the field non-null as its
			// NotNullField mark requires; Pattern and Replacement follow the same rule.
			set {
				if (value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				comment = value;
			}
		}

		/// <summary>
		///   Шаблон заменяемой подстроки.
		/// </summary>
		public string Pattern {
			get { return pattern; }
			set {
				if (value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				pattern = value;
			}
		}

		/// <summary>
		///   На что заменяем.
		/// </summary>
		public string Replacement {
			get { return replacement; }
			set {
				if (value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				replacement = value;
			}
		}
	}
}
