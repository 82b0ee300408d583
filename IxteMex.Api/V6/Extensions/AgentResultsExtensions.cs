extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using ApiDevice = IxteMexApiV6::IxteMex.Api.Data.Device;
using CashRegisterStatus = Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using ApiCashRegisterResult = IxteMexApiV6::IxteMex.Api.Data.Device.Results.CashRegisterResult;

namespace IxteMex.Api.V6.Extensions
{
	static class AgentResultsExtensions
	{
		/// <summary>
		/// V6's cheque task processor hooks take a cash register result for every operation, so an
		/// error or ok result of the agent becomes one without the register's counters.
		/// </summary>
		public static ApiCashRegisterResult ConvertToApi(this AgentPostResult result)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			switch (result)
			{
				case AgentErrorResult agentErrorResult:
					return new ApiCashRegisterResult(null, null, null, null, null, null, null, null)
					{
						Success = agentErrorResult.Success,
						Message = agentErrorResult.Message
					};
				case CashRegisterResult cashRegisterResult:
					return cashRegisterResult.ConvertToApi();
				case AgentOkResult agentOkResult:
					return new ApiCashRegisterResult(null, null, null, null, null, null, null, null)
					{
						Success = agentOkResult.Success,
						Message = agentOkResult.Message
					};

				// Неожиданный результат.
				default:
					throw new NotSupportedException("Unknown source type");
			}
		}

		static ApiCashRegisterResult ConvertToApi(this CashRegisterResult result)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			// Only a plain signed integer becomes the document number; any other text gives null.
			int? documentNumber = int.TryParse(result.DocumentNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out int documentNumberValue)
				? documentNumberValue
				: null;

			return new ApiCashRegisterResult(
				result.CashSum,
				result.TotalIncomeSum,
				result.Session,
				result.SerialNumber,
				documentNumber,
				result.SaleNumber,
				result.BillNumber,
				result.RtcDateTime)
			{
				Success = result.Success,
				Message = result.Message
			};
		}

		public static CashRegisterResult ConvertToBrarovo(this ApiCashRegisterResult result, Guid deviceId)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			// As V7's: a missing value gives its Have* flag false and 0; V6's result holds no VAT totalizers.
			return new CashRegisterResult
			{
				AgentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				LocalTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				Name = Environment.MachineName,
				TaskId = null,
				Success = true,
				Message = null,
				Warnings = false,
				DeviceId = deviceId,
				CashSum = result.CashSum,
				HaveCashSum = result.CashSum != null,
				TotalIncomeSum = result.TotalIncomeSum,
				HaveTotalIncomeSum = result.TotalIncomeSum != null,
				Session = result.Session ?? default(int),
				HaveSession = result.Session != null,
				SerialNumber = result.SerialNumber,
				HaveSerial = result.SerialNumber != null,
				DocumentNumber = result.DocumentNumber?.ToString(CultureInfo.InvariantCulture),
				HaveDocument = result.DocumentNumber != null,
				HaveSaleNumber = result.SaleNumber != null,
				HaveBillNumber = result.BillNumber != null,
				HaveRtcDateTime = result.RtcDateTime != null,
				RtcDateTime = result.RtcDateTime,
				SaleNumber = result.SaleNumber ?? default(int),
				BillNumber = result.BillNumber ?? default(int)
			};
		}

		public static CashRegisterStatus ConvertToBrarovo(this ApiDevice.Results.CashRegisterStatus result, Guid deviceId)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			var documentNumberParseSucceeded =
				int.TryParse(result.OfdDocumentNumber, NumberStyles.Number, CultureInfo.InvariantCulture, out var ofdDocumentNumberValue);

			return new CashRegisterStatus
			{
				AgentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				LocalTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				Name = Environment.MachineName,
				TaskId = null,
				Success = true,
				Message = null,
				Warnings = false,
				DeviceId = deviceId,
				HaveErrorCode = result.ErrorCode != null,
				HaveRegisterDateTime = result.HaveRegisterDateTime,
				RegisterDateTime = result.RegisterDateTime,
				HaveIsOfdConnected = result.IsOfdConnected != null,
				HaveSessionStatus = result.SessionStatus != null,
				HaveRestaurantMode = result.RestaurantMode != null,
				HaveOfflineMode = result.OfflineMode != null,
				HaveFiscalStorage = result.FiscalStorage != null,
				HaveExtendedStatus = result.ExtendedStatus != null,
				ExtendedStatus = result.ExtendedStatus,
				HaveOfdResponseCode = result.OfdResponseCode != null,
				HaveFnResponseCode = result.FnResponseCode != null,
				HaveOfdBufferedDocuments = result.OfdBufferedDocuments != null,
				HaveOfdDocumentNumber = documentNumberParseSucceeded,
				OfdDocumentNumber = documentNumberParseSucceeded ? ofdDocumentNumberValue : default(int),
				HaveOfdUrl = result.OfdUrl != null,
				OfdUrl = result.OfdUrl,
				HaveOfdOrgName = result.OfdOrgName != null,
				OfdOrgName = result.OfdOrgName,
				HaveOfdSalesAddress = result.OfdSalesAddress != null,
				OfdSalesAddress = result.OfdSalesAddress,
				HaveRegistrationNumber = result.OfdKkmRegistrationNumber != null,
				RegistrationNumber = result.OfdKkmRegistrationNumber,
				HaveOfdChequeDateTime = result.OfdChequeDateTime != null,
				OfdChequeDateTime = result.OfdChequeDateTime,
				HaveOfdChequeSum = result.OfdChequeSum != null,
				ErrorCode = result.ErrorCode ?? default(int),
				IsOfdConnected = result.IsOfdConnected ?? default(bool),
				SessionStatus = result.SessionStatus ?? default(int),
				RestaurantMode = result.RestaurantMode ?? default(bool),
				OfflineMode = result.OfflineMode ?? default(bool),
				FiscalStorage = result.FiscalStorage ?? default(bool),
				OfdResponseCode = result.OfdResponseCode ?? default(int),
				FnResponseCode = result.FnResponseCode ?? default(int),
				OfdBufferedDocuments = result.OfdBufferedDocuments ?? default(int),
				OfdChequeSum = result.OfdChequeSum ?? default(int),
				HaveOfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber != null,
				OfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber,
				HaveStatusBarInfo = !string.IsNullOrWhiteSpace(result.StatusBarInfo),
				StatusBarInfo = result.StatusBarInfo
			};
		}

		public static DirectIoResult ConvertToBrarovo(this ApiDevice.Results.DirectIoResult result, Guid deviceId)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			return new DirectIoResult(
				agentId: ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				localTime: DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				name: Environment.MachineName,
				taskId: null,
				success: true,
				message: result.Message,
				warnings: false,
				deviceId: deviceId,
				document: (result.Document?.Lines ?? new List<string>()).DocumentLinesToXElement(),
				resultData: new Dictionary<string, string>());
		}

		public static QueryInfoResult ConvertToBrarovo(this ApiDevice.Results.QueryInfoResult result, Guid deviceId)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			// A missing command list becomes an empty one; a command without parameters keeps a null list.
			var supportedCommands = (result.SupportedCommands ?? new List<ApiDevice.Tasks.SupportedCommand>())
				.Select(command => new SupportedCommand(
					command.Name,
					command.ResourceName,
					command.Parameters?.Select(parameter => new RequiredParameter(parameter.Name, parameter.ResourceName, parameter.ResourceTip, parameter.Type)).ToList()))
				.ToList();

			return new QueryInfoResult(
					agentId: ServiceFactory.Instance.Config.CashServerConfig.AgentId,
					localTime: DateTimeOffset.Now.ToUnixTimeMilliseconds(),
					name: Environment.MachineName,
					taskId: null,
					success: true,
					message: null,
					warnings: false,
					deviceId: deviceId)
				{
					PaymentTypesInfo = new List<FiscalRegisterPaymentTypeInfo>(),
					TaxesInfo = new List<FiscalRegisterTaxItem>(),
					SupportedCommands = supportedCommands,
					CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession
				};
		}
	}
}
