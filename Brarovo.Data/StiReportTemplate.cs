/*
 * Persisted root entity holding one report template text and its StiReportType, plus optional
 * created and modified OperationInfo. The public properties reject null for the type and the
 * template. Only the public constructor sets both fields at once.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass( "StiReportTemplate" )]
	public class StiReportTemplate : PersistedEntity
	{
		[NotNullField]
		private StiReportType type;
		public StiReportType Type { 
			get	{ return type; }
			set
			{
				// Rejects null at the property level to match the NotNullField mark on the field.
				if(value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				type = value;
			}
		}

		[NotNullField]
		[HasDefaultValue]
		private string template = "";
		public string Template { 
			get	{ return template; }
			set
			{
				if(value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				template = value;
			}
		}

		/// <summary>
		/// Both operation infos are optional and stay null until assigned.
		/// </summary>
		private OperationInfo createdInfo = null;
		public OperationInfo CreatedInfo { 
			get	{ return createdInfo; }
			set	{ createdInfo = value; }
		}

		private OperationInfo modifiedInfo = null;
		public OperationInfo ModifiedInfo { 
			get	{ return modifiedInfo; }
			set	{ modifiedInfo = value; }
		}

		protected StiReportTemplate()
		{
		}

		public StiReportTemplate(
			Guid id,
			StiReportType type,
			string template
			)
			: base(
				id
			)
		{
			// Fields are assigned directly here, so the null checks in the property setters are
			// not applied to constructor arguments.
			this.type = type;
			this.template = template;
		}
	}
}
