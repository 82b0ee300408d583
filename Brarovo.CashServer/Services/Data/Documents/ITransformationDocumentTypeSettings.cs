/*
 * Extends document type settings with one product, exposed as TransformationResult.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Documents
{
	public interface ITransformationDocumentTypeSettings : IDocumentTypeSettings
	{
		IProduct TransformationResult { get; }
	}
}
