/*
 * Exception for a failure to get a license slot for a module. It keeps the module id and the
 * reject reason, gives a plain English base message, and builds a localized message from a format
 * chosen by reason.
 */
using System;
using System.ComponentModel;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using Brarovo.Licensing.Core;

namespace Brarovo.CashServer.Services.Licensing
{
	public sealed class InsufficientLicenseException : Exception
	{
		/// <summary>
		/// The base message uses the raw module number and the reason's enum name, not localized
		/// text.
		/// </summary>
		public InsufficientLicenseException(int moduleId, RejectReason reason) :
			base($"Couldn't acquire slot for module {moduleId}: {reason}.")
		{
			ModuleId = moduleId;
			Reason = reason;
		}

		public int ModuleId { get; }

		public RejectReason Reason { get; }

		/// <summary>
		/// Локализованное описание кода исключения
		/// </summary>
		public string RejectMessage => string.Format(GetInsufficientLicenseMessageFormat(Reason), Brarovo.Licensing.Core.ModuleId.GetName(ModuleId));

		/// <summary>
		/// Получение локализованного шаблонного сообщения по причине отказа от выдачи слота лицензии
		/// </summary>
		/// <param name="rejectReason">Причина отказа</param>
		/// <returns>Локализованное шаблонное сообщение</returns>
		private static string GetInsufficientLicenseMessageFormat(RejectReason rejectReason)
		{
			// Only Unlicensed, Expired and Exceeded have a format. Any other reason throws here,
			// so reading RejectMessage for such a reason throws too.
			switch (rejectReason)
			{
				case RejectReason.Unlicensed:
					return CommonLocalResources.UnlicensedModuleIdMessage;
				case RejectReason.Expired:
					return CommonLocalResources.ExpiredModuleIdMessage;
				case RejectReason.Exceeded:
					return CommonLocalResources.ExceededModuleIdMessage;
				default:
					throw new InvalidEnumArgumentException(nameof(rejectReason), (int)rejectReason, typeof(RejectReason));
			}
		}
	}
}
