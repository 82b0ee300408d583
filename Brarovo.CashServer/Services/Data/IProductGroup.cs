/*
 * Product tree node that adds a fast code; IProductTreeEntity.Parent is typed as this interface.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProductGroup : IProductTreeEntity
	{
		string FastCode { get; }
	}
}
