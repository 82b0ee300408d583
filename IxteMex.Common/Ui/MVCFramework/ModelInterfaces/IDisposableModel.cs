/*
 * Internal contract accepting an EventHandler under an object key through AddToUnsubscribe.
 */
using System;

namespace IxteMex.Common.Ui.MVCFramework.ModelInterfaces
{
	internal interface IDisposableModel
	{
		void AddToUnsubscribe<T>(object key, EventHandler<T> handler)
			where T : EventArgs;
	}
}
