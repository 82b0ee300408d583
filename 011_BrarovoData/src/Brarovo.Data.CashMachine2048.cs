/*
 * Defines a closed, enum-like set of six taxation systems as static singleton instances of a
 * LocalizableName subclass. The private constructor pairs each instance's string code with a
 * resource id built by prefixing that code. Parse maps a code back to the same shared instance, so
 * its results can be compared by reference with the static fields.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("TaxationSystem")]
	[EnumClass]
	public class TaxationSystem : LocalizableName<TaxationSystem>
	{
		/// <summary>
		/// Matching is exact and case-sensitive: "common", an unknown code or null all fall to the
		/// default branch and throw ArgumentException.
		/// </summary>
		public static TaxationSystem Parse(string value)
		{
			switch (value)
			{
				case "COMMON":
					return COMMON;
				case "SIMPLIFIED1":
					return SIMPLIFIED1;
				case "SIMPLIFIED2":
					return SIMPLIFIED2;
				case "SINGLETAXONIMPUTEDINCOME":
					return SINGLETAXONIMPUTEDINCOME;
				case "SINGLEAGRICULTURALTAX":
					return SINGLEAGRICULTURALTAX;
				case "PATENT":
					return PATENT;

				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Builds a new array on every read, so changing the returned array has no effect on later
		/// results.
		/// </summary>
		public static TaxationSystem[] VALUES
		{
			get
			{
				return new[]
				{
					COMMON,
					SIMPLIFIED1,
					SIMPLIFIED2,
					SINGLETAXONIMPUTEDINCOME,
					SINGLEAGRICULTURALTAX,
					PATENT
				};
			}
		}

		public static readonly TaxationSystem COMMON = new TaxationSystem("COMMON");
		public static readonly TaxationSystem SIMPLIFIED1 = new TaxationSystem("SIMPLIFIED1");
		public static readonly TaxationSystem SIMPLIFIED2 = new TaxationSystem("SIMPLIFIED2");
		public static readonly TaxationSystem SINGLETAXONIMPUTEDINCOME = new TaxationSystem("SINGLETAXONIMPUTEDINCOME");
		public static readonly TaxationSystem SINGLEAGRICULTURALTAX = new TaxationSystem("SINGLEAGRICULTURALTAX");
		public static readonly TaxationSystem PATENT = new TaxationSystem("PATENT");

		
		readonly string __value; 

		TaxationSystem(string __value) : base()
		{
			this.__value = __value;
			// For example, the code PATENT yields the resource id TAXATIONSYSTEM_NAME_PATENT.
			this.__nameResId = "TAXATIONSYSTEM_NAME_" + __value;
		}

		readonly string __nameResId;

		public string _Value
		{
			get { return __value; }
		}
		
		public override string NameResId
		{
			get { return __nameResId; }
		}
	}
}
