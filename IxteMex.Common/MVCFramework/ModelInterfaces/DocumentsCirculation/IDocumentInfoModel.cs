/*
 * Declares a read-only summary of a document identified by a Guid. It offers text views of its
 * items and type, and a collection of item names for searching.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
	public interface IDocumentInfoModel : IEntity, IWithId<Guid>
	{
		string ItemsListStringView { get; }

		ICollection<string> ItemNamesSearchList { get; }

		string DocumentTypeStringView { get; }

		IDocumentEntity Document { get; }
	}
}
