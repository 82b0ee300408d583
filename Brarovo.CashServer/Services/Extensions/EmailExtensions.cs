using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class EmailExtensions
	{
		/// <summary>
		/// Returns the same instance when the flag already matches and a new Email otherwise, so
		/// callers must use the returned value.
		/// </summary>
		public static Email SetIsMainFlag(this Email email, bool isMain)
		{
			if (email == null)
			{
				throw new ArgumentNullException(nameof(email));
			}

			return email.IsMain != isMain
				? new Email(email.Value, isMain, email.Comment)
				: email;
		}

		/// <summary>
		/// Согласно бизнес-правилу email должен быть только один главный, поэтому берем первый из входящего списка
		/// а все последующие устанавливаем не главными. Если ни одного главного в списке нет, соответственно
		/// минимум один Email будет иметь признак главного.
		/// </summary>
		public static IReadOnlyList<Email> Normalize(this IEnumerable<Email> emails)
		{
			if (emails == null)
			{
				throw new ArgumentNullException(nameof(emails));
			}

			// OrderByDescending is a stable sort, so existing main e-mails come first and
			// otherwise keep their input order; the first of them stays main.
			var processedEmails = emails.OrderByDescending(p => p.IsMain).ToList();

			// Every later entry loses the main flag. An empty input gives an empty list, so
			// nothing is main then.
			for (int i = 0; i < processedEmails.Count; i++)
			{
				processedEmails[i] = processedEmails[i].SetIsMainFlag(i == 0);
			}

			return processedEmails;
		}
	}
}
