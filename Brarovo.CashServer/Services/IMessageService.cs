/*
 * Contract for an in-app message list. IMessage exposes text, sender, receive time, type and an
 * unread flag. IMessageService adds messages at three levels and publishes read-only collections
 * of IMessage through Changes.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	public interface IMessage
	{
		string Text { get; }

		string Sender { get; }

		DateTime ReceiveTime { get; }

		MessageType Type { get; }

		bool IsUnread { get; }
	}

	public interface IMessageService : IInitable, IDisposable
	{
		IObservable<IReadOnlyCollection<IMessage>> Changes { get; }

		/// <summary>
		/// All three Add methods share the same defaults: expireTimeOut is null and
		/// rememberAfterShutdown is false.
		/// </summary>
		void AddErrorMessage(string text, string sender, TimeSpan? expireTimeOut = null, bool rememberAfterShutdown = false);

		void AddWarningMessage(string text, string sender, TimeSpan? expireTimeOut = null, bool rememberAfterShutdown = false);

		void AddNotificationMessage(string text, string sender, TimeSpan? expireTimeOut = null, bool rememberAfterShutdown = false);

		void MarkRead();
	}
}
