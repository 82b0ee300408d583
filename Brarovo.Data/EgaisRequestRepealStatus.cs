/*
 * Defines the closed set of repeal request statuses as an enum-like class with four shared
 * instances. Each instance carries a string value, a name resource id and three flags. Parse maps
 * a stored string back to the matching shared instance.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisRequestRepealStatus")]
	[EnumClassAttribute]
	public class EgaisRequestRepealStatus : LocalizableName<EgaisRequestRepealStatus>
	{
		/// <summary>
		/// The flags are passed in order as answerable, accountable and repealed. Only RECEIVED is
		/// answerable; REQUESTED and REPEALED are accountable; only REPEALED is repealed; RETAINED
		/// has none of them set.
		/// </summary>
		public static readonly EgaisRequestRepealStatus RECEIVED = new EgaisRequestRepealStatus("RECEIVED", true, false, false);
		public static readonly EgaisRequestRepealStatus REQUESTED = new EgaisRequestRepealStatus("REQUESTED", false, true, false);
		public static readonly EgaisRequestRepealStatus REPEALED = new EgaisRequestRepealStatus("REPEALED", false, true, true);
		public static readonly EgaisRequestRepealStatus RETAINED = new EgaisRequestRepealStatus("RETAINED", false, false, false);

		private readonly bool answerable;
		private readonly bool accountable;
		private readonly bool repealed;
		private readonly string __value;
		private readonly string __nameResId;

		private EgaisRequestRepealStatus(string __value, bool answerable, bool accountable, bool repealed)
		{
			this.__value = __value;
			// For example, REPEALED gets the resource id EGAISREQUESTREPEALSTATUS_NAME_REPEALED.
			this.__nameResId = ("EGAISREQUESTREPEALSTATUS_NAME_" + __value);
			this.answerable = answerable;
			this.accountable = accountable;
			this.repealed = repealed;
		}

		public new static EgaisRequestRepealStatus Parse(string value)
		{
			// The match is exact and case-sensitive, so any other string, null included, falls to
			// default and throws.
			switch (value)
			{
				case "RECEIVED":
					return RECEIVED;
				case "REQUESTED":
					return REQUESTED;
				case "REPEALED":
					return REPEALED;
				case "RETAINED":
					return RETAINED;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		[NotNull]
		public new static EgaisRequestRepealStatus[] VALUES
		{
			// Builds a new array on every call, so a caller that changes it does not affect other
			// callers or the constants.
			get => new EgaisRequestRepealStatus[] {
				RECEIVED, REQUESTED, REPEALED, RETAINED
			};
		}

		public string _Value => __value;

		public override string NameResId => __nameResId;

		public bool Answerable => answerable;

		public bool Accountable => accountable;

		public bool Repealed => repealed;
	}
}
