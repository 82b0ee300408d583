/*
 * Disposable list dialog contract holding a title, an info text and a list of string items.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IListInfoModel : IDisposable
	{
		string Title { get; }
		string InfoText { get; }
		IList<string> Items { get; }
	}
}
