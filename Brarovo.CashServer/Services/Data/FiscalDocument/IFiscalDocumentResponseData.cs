/*
 * Response record whose only settable member is OperationId, so that can be assigned after
 * creation; date and sum are nullable, and the result is an AgentPostResult.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FiscalDocument
{
	public interface IFiscalDocumentResponseData : ISynchronizedFrontEntity, IRootEntity
	{
		Guid OperationId { get; set; }
		DateTime? DateTime { get; }
		string RegistrationNumber { get; }
		string FsDocumentNumber { get; }
		string FiscalSign { get; }
		decimal? Sum { get; }
		AgentPostResult Result { get; }
	}
}
