/*
 * Holds template text for one ChequeType as a root persisted entity with a localizable name, plus
 * an integer engine version. The Type and Template setters throw ArgumentNullException on null.
 * The public constructor assigns both fields directly rather than through those setters.
 */
using System;
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[RootEntity]
	[DataClass("ChequeTemplate")]
	public class ChequeTemplate : LocalizableNamePersistedEntity
	{
		protected ChequeTemplate()
		{
		}

		public ChequeTemplate(Guid id, LocalizableValue name, ChequeType type, string template)
			: base(id, name)
		{
			this.type = type;
			this.template = template;
		}

		[NotNullField]
		private ChequeType type;
		public ChequeType Type
		{
			get { return type; }
			set
			{
				if(value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				type = value;
			}
		}

		[NotNullField]
		[HasDefaultValue]
		private string template = "";
		public string Template
		{
			get { return template; }
			set
			{
				if(value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				template = value;
			}
		}

		/// <summary>
		/// Stays 0 until set.
		/// </summary>
		[HasDefaultValue]
		private int engineVersion;
		public int EngineVersion
		{
			get { return engineVersion; }
			set { engineVersion = value; }
		}
	}
}
