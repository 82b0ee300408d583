/*
 * Holds one document numbering template for a document type and a corporated entity. It is filled
 * only through ConvertFrom from the office server's entity, and its setters are private.
 */
using System;

using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Шаблон нумерации документов.
	/// </summary>
	[ServerRootEntity]
	public sealed class DocumentNumberingSettings : ServerEntity, IRmsAssignable<Brarovo.Data.DocumentNumberingSettings>, IDocumentNumberingSettings
	{
		#region Implementation of IRmsAssignable<in DocumentNumberingSettings>

		public void ConvertFrom(Brarovo.Data.DocumentNumberingSettings source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			Template = source.Template;
			DocumentType = source.DocumentType;
			// Only the Id of the corporated entity is kept, so these settings hold no reference to
			// that entity.
			CorporatedId = source.CorporatedEntity.Id;
		}

		#endregion

		#region Implementation of IDocumentNumberingSettings

		/// <summary>
		/// Шаблон.
		/// </summary>
		public string Template { get; private set; }

		/// <summary>
		/// Тип документа.
		/// </summary>
		public DocumentType DocumentType { get; private set; }

		/// <summary>
		/// Id розничного/юр. лица.
		/// </summary>
		public Guid CorporatedId { get; private set; }

		#endregion
	}
}
