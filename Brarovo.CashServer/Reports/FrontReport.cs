/*
 * Server report entity filled from a Brarovo.Data.FrontReport. ConvertFrom copies the persisted
 * fields and builds ReportProperties from the source. Properties throws InvalidOperationException
 * until ConvertFrom has run.
 */
using System;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Reports
{
	[ServerRootEntity]
	public sealed class FrontReport : ServerEntity, IRmsAssignable<Brarovo.Data.FrontReport>, IFrontReport
	{
		private ReportProperties properties;

		public ReportProperties Properties
		{
			get
			{
				if (properties == null)
				{
					throw new InvalidOperationException("Report template not initialized yet");
				}

				return properties;
			}
		}

		/// <summary>
		/// Calling this again replaces the properties with a new instance built from the new
		/// source.
		/// </summary>
		public void ConvertFrom(Brarovo.Data.FrontReport source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			properties = new ReportProperties(source);
		}
	}
}
