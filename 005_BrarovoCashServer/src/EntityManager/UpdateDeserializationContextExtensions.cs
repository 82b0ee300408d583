/*
 * Builds a log message that starts with a header line and then lists each entity left in the
 * context's UninitializedEntities.
 */
using System;
using System.Text;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.EntityManager
{
	internal static class UpdateDeserializationContextExtensions {
		public static string GetUninitializedEntitiesLogMessage(this UpdateDeserializationContext context) {
			if (context == null) {
				throw new ArgumentNullException("context");
			}

			var strBuilder = new StringBuilder();
			strBuilder.AppendLine("Uninitialized entities exist after deserialization:");
			// Each entity adds one "Id, Type" line; with no entities only the header line is
			// returned.
			foreach (var entity in context.UninitializedEntities) {
				strBuilder.AppendFormat("Id: {0}, Type: {1}", entity.Id, entity.GetType());
				strBuilder.AppendLine();
			}

			return strBuilder.ToString();
		}
	}
}
