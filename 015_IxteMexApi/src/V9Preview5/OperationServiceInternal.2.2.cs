/*
 * Implements the cash-register, device, kitchen and terminal members of IOperationServiceInternal
 * as explicit interface members that check a plugin's call and forward it to same-named overloads
 * of this partial class. Most methods follow one path: trace the arguments, reject null inputs,
 * refuse to run while the extensionPoint field is nonzero, and map incoming API objects to their
 * source counterparts. Then, inside a PreventDisposing scope, they resolve a user from the
 * credentials, log the calling plugin's name and invoke the overload. The overload's result is
 * returned unchanged after a closing trace. The two kitchen external-data methods skip both the
 * extensionPoint check and user resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V9Preview5
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>Открывает смену на кассе</summary>
        Front.Api.Data.Device.Results.PostResult IOperationServiceInternal.OpenCashRegisterSession([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // The argument trace runs before any check, so it is written even for calls that are
            // rejected just below. cashRegister is formatted through its ToString, and a null
            // value appears as empty text.
            Log.Trace($"Start method OpenCashRegisterSession with argument(s) cashRegister={cashRegister} ");

            // Credentials must be present because GetUser turns them into the user passed to the
            // overload. The check comes first, so with several bad inputs the credentials error is
            // the one reported.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // The instance refuses work whenever extensionPoint is nonzero. The message ties such
            // instances to notification event handlers and tells callers to use the default
            // operation service instead. The test precedes any mapping, so a refused call touches
            // no device data.
            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The API cash register is mapped to its source object outside the using block, so a
            // failure here throws before the PreventDisposing scope is entered. This method does
            // not null-check cashRegister, so a null value reaches GetCashRegisterInfoSource
            // unchanged.
            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            // User resolution and the device operation both run inside this block. The object
            // returned by PreventDisposing is disposed on exit, including when GetUser or the
            // forwarded call throws.
            using (PreventDisposing())
            {
                // Credentials are resolved only after the scope is open. The resulting user
                // becomes the first argument of the forwarded call.
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", this.plugin.Name);

                // An explicit interface implementation cannot be reached through this, so this
                // call binds to a class overload that takes the source user and cash register, not
                // back to this method. If the overload throws, the exception propagates and the
                // end trace below is never written.
                Front.Api.Data.Device.Results.PostResult apiRes = this.OpenCashRegisterSession(userSrc, cashRegisterSrc); 
                Log.Trace($"End method OpenCashRegisterSession with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Выполняет снятие Z-отчета</summary>
        Front.Api.Data.Device.Results.PostResult IOperationServiceInternal.DoZReport([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, bool printCashRegisterTape, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // Same path as opening a session; printCashRegisterTape is only traced and validated
            // by nothing here.
            Log.Trace($"Start method DoZReport with argument(s) cashRegister={cashRegister} printCashRegisterTape={printCashRegisterTape} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", this.plugin.Name);

                // The tape flag is forwarded unchanged as the last argument, so this wrapper never
                // decides whether the tape is printed.
                Front.Api.Data.Device.Results.PostResult apiRes = this.DoZReport(userSrc, cashRegisterSrc, printCashRegisterTape); 
                Log.Trace($"End method DoZReport with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Открытие ящика</summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, bool ignoreSuspending, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // A void operation: there is no result to trace at the end, and ignoreSuspending is
            // only logged here before being passed through.
            Log.Trace($"Start method CashRegisterOpenDrawer with argument(s) cashRegister={cashRegister} ignoreSuspending={ignoreSuspending} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", this.plugin.Name);

                // Because nothing is returned, the caller learns of success only from a normal
                // return. The end trace below is written only in that case.
                this.CashRegisterOpenDrawer(userSrc, cashRegisterSrc, ignoreSuspending);
            Log.Trace($"End method CashRegisterOpenDrawer");
            }
        }

        /// <summary>Проверяет, открыт ли ящик</summary>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterDrawerIsOpened with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            // Unlike its sibling methods, this one also rejects a null cashRegister. That check
            // comes after the credentials check, so when both are null the credentials parameter
            // is the one named.
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", this.plugin.Name);

                // The boolean is returned exactly as the overload produced it. There is no
                // fallback value, so a failing query reaches the caller as an exception rather
                // than as false.
                bool apiRes = this.CashRegisterDrawerIsOpened(userSrc, cashRegisterSrc);
            Log.Trace($"End method CashRegisterDrawerIsOpened with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Снятие DataDump</summary>
        Front.Api.Data.Device.Results.PostResult IOperationServiceInternal.GetCashRegisterData([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // Same shape as OpenCashRegisterSession: only credentials are null-checked, and the
            // PostResult comes back from the overload uninspected.
            Log.Trace($"Start method GetCashRegisterData with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", this.plugin.Name);

                Front.Api.Data.Device.Results.PostResult apiRes = this.GetCashRegisterData(userSrc, cashRegisterSrc); 
                Log.Trace($"End method GetCashRegisterData with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Дополнительный статус кассы</summary>
        Front.Api.Data.Device.Results.CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] IReadOnlyList<Front.Api.Data.Device.Tasks.CashRegisterStatusField> statusFields, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // The trace includes the number of requested fields. For a list holding three fields,
            // the message ends with "statusFields within 3 items".
            Log.Trace($"Start method GetCashRegisterStatus with argument(s) cashRegister={cashRegister} statusFields within {statusFields.Count()} items ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            // The list is forwarded as the same reference the caller supplied, neither copied nor
            // filtered. An empty list therefore reaches the overload empty.
            if (statusFields == null)
            {
                throw new ArgumentNullException(nameof(statusFields));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", this.plugin.Name);

                Front.Api.Data.Device.Results.CashRegisterStatus apiRes = this.GetCashRegisterStatus(userSrc, cashRegisterSrc, statusFields); 
                Log.Trace($"End method GetCashRegisterStatus with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Возвращает информацию о текущем отчете</summary>
        Front.Api.Data.Device.Results.QueryInfoResult IOperationServiceInternal.GetQueryInfo([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // This method follows the common path but writes no debug line naming the calling
            // plugin. Only the start and end traces record the call.
            Log.Trace($"Start method GetQueryInfo with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);

                // The QueryInfoResult is passed through untouched; whatever the overload reports
                // is what the plugin sees.
                Front.Api.Data.Device.Results.QueryInfoResult apiRes = this.GetQueryInfo(userSrc, cashRegisterSrc); 
                Log.Trace($"End method GetQueryInfo with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Выполняет прямую посылку в кассу (direct IO)</summary>
        Front.Api.Data.Device.Results.DirectIoResult IOperationServiceInternal.CashRegisterDirectIO([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Device.Tasks.DirectIoTask task, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // Both credentials and task are required, checked in that order. The task is traced
            // through its ToString before any validation.
            Log.Trace($"Start method CashRegisterDirectIO with argument(s) cashRegister={cashRegister} task={task} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", this.plugin.Name);

                // The DirectIoResult is whatever the overload builds; this wrapper neither reads
                // nor alters it.
                Front.Api.Data.Device.Results.DirectIoResult apiRes = this.CashRegisterDirectIO(userSrc, cashRegisterSrc, task); 
                Log.Trace($"End method CashRegisterDirectIO with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Извлекает настройки для автопоиска</summary>
        Front.Api.Data.Device.Results.AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] ICredentials credentials)
        {
            // Credentials here are typed as the unqualified ICredentials resolved through this
            // file's usings, not the fully qualified type of the neighbouring methods. The
            // handling is otherwise the same.
            Log.Trace($"Start method AutosearchSettings with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", this.plugin.Name);

                // The settings result is returned as produced, with only the closing trace added.
                Front.Api.Data.Device.Results.AutosearchDeviceSettingsResult apiRes = this.AutosearchSettings(userSrc, cashRegisterSrc); 
                Log.Trace($"End method AutosearchSettings with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Возвращает фискальные данные документа, пробитого с идентификатором в задании</summary>
        /// <returns>Фискальные данные документа</returns>
        Front.Api.Data.Device.Results.FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Device.Tasks.GetFiscalTagsTask task, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // The task must be non-null since it is passed on as the description of the requested
            // document. Credentials are still tested before it.
            Log.Trace($"Start method GetDocumentFiscalTags with argument(s) cashRegister={cashRegister} task={task} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", this.plugin.Name);

                // Fiscal tags come straight from the overload; no filtering or lookup by the task
                // happens in this wrapper.
                Front.Api.Data.Device.Results.FiscalTagsResult apiRes = this.GetDocumentFiscalTags(userSrc, cashRegisterSrc, task); 
                Log.Trace($"End method GetDocumentFiscalTags with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>
        /// Настраивает для устройства переданные опции устройства.
        /// Возвращает результат выполнения операции, включая подробности для последней опции из settings, которая не была установлена успешно.
        /// </summary>
        /// <param name="cashRegister">Касса, на которой выполняется операция.</param>
        /// <param name="settings">Набор настроек для устройства. Настройки обрабатываются в порядке их следования в списке.</param>
        /// <param name="credentials">Данные пользователя, от имени которого выполняется операция.</param>
        /// <returns>Результат настройки устройства.</returns>
        Front.Api.Data.Device.Results.ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] List<Front.Api.Data.Device.Settings.DeviceSetting> settings, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // The trace reports the list size; with two settings it reads "settings within 2
            // items".
            Log.Trace($"Start method ConfigureSettings with argument(s) cashRegister={cashRegister} settings within {settings.Count()} items ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            // Settings are forwarded as the caller's List instance, so their order is preserved.
            // This wrapper neither reorders them nor checks individual entries, and an empty list
            // is passed on as is.
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", this.plugin.Name);

                // The result is returned without inspection, so any per-setting failure details
                // arrive exactly as the overload recorded them.
                Front.Api.Data.Device.Results.ConfigureDeviceSettingsResult apiRes = this.ConfigureSettings(userSrc, cashRegisterSrc, settings); 
                Log.Trace($"End method ConfigureSettings with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Запуск кассы</summary>
        void IOperationServiceInternal.CashRegisterStart([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            // Starting and stopping the register share one pattern: credentials are required,
            // extensionPoint must be zero, and the only outcome besides a normal return is an
            // exception.
            Log.Trace($"Start method CashRegisterStart with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", this.plugin.Name);

                // No result is captured, so the end trace below only confirms that the call
                // returned.
                this.CashRegisterStart(userSrc, cashRegisterSrc);
            Log.Trace($"End method CashRegisterStart");
            }
        }

        /// <summary>Остановка кассы</summary>
        void IOperationServiceInternal.CashRegisterStop([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Security.ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterStop with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", this.plugin.Name);

                // As with start, success is implied by a normal return; the end trace is skipped
                // when the overload throws.
                this.CashRegisterStop(userSrc, cashRegisterSrc);
            Log.Trace($"End method CashRegisterStop");
            }
        }

        /// <summary>
        /// Passes a sale cheque through the common path to the same-named overload and returns its
        /// CheckFfd12MarkingResult. Credentials and chequeSale must both be non-null, tested in
        /// that order; cashRegister is not checked.
        /// </summary>
        Front.Api.Data.Device.Results.CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking([NotNull] Front.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] Front.Api.Data.Device.Tasks.ChequeSale chequeSale, [NotNull] ICredentials credentials)
        {
            Log.Trace($"Start method CheckFfd12Marking with argument(s) cashRegister={cashRegister} chequeSale={chequeSale} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (chequeSale == null)
            {
                throw new ArgumentNullException(nameof(chequeSale));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSrc = this.GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                var userSrc = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", this.plugin.Name);

                // The cheque object is forwarded as the caller built it; no copy or conversion is
                // made for it, unlike the cash register.
                Front.Api.Data.Device.Results.CheckFfd12MarkingResult apiRes = this.CheckFfd12Marking(userSrc, cashRegisterSrc, chequeSale); 
                Log.Trace($"End method CheckFfd12Marking with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>
        /// Возвращает точку продаж, связанную с указанным типом места приготовления.
        /// </summary>
        /// <param name="cookingPlaceType">Тип места приготовления.</param>
        /// <returns>
        /// Точка продаж, ассоциированная с типом места приготовления, или null.
        /// </returns>
        IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType([NotNull] ICookingPlaceType cookingPlaceType)
        {
            // No credentials take part: the cooking place type is the only input and is
            // null-checked before the extensionPoint test. No user is resolved inside the scope,
            // and no debug line names the plugin.
            Log.Trace($"Start method TryGetPointOfSaleByCookingPlaceType with argument(s) cookingPlaceType={cookingPlaceType} ");

            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The type is mapped to its source object before the scope opens, mirroring how the
            // cash register is mapped in the methods above.
            var cookingPlaceTypeSrc = this.GetCookingPlaceTypeSource(cookingPlaceType);
            
            using (PreventDisposing())
            {
                // The doc above allows a null result. Whatever the overload returns, null
                // included, is returned unchanged, and a null shows as empty text in the end
                // trace.
                IPointOfSale apiRes = this.TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSrc); 
                Log.Trace($"End method TryGetPointOfSaleByCookingPlaceType with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Возвращает настройки драйвера принтера.</summary>
        /// <returns>Настройки драйвера принтера</returns>
        Front.Api.Data.Device.Settings.PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(Front.Api.Data.Device.IPrintingDeviceInfo printer)
        {
            // printer has no null check and no NotNull mark; a null printer is accepted.
            Log.Trace($"Start method GetPrinterDriverParameters with argument(s) printer={printer} ");

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // A null printer skips the source lookup, and the overload receives null; any other
            // printer is first mapped to its source object. Example: a call with null reaches the
            // overload with a null printerSrc instead of throwing here.
            var printerSrc = printer != null ? this.GetPrintingDeviceInfoSource(printer) : null;
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", this.plugin.Name);

                Front.Api.Data.Device.Settings.PrinterDriverParameters apiRes = this.GetPrinterDriverParameters(printerSrc); 
                Log.Trace($"End method GetPrinterDriverParameters with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>
        /// A parameterless call whose only guard is the extensionPoint test; there are no arguments
        /// or credentials to validate, and the overload's boolean is returned unchanged.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal()
        {
            Log.Trace($"Start method IsConnectedToMainTerminal");

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException($"Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", this.plugin.Name);

                bool apiRes = this.IsConnectedToMainTerminal(); 
                Log.Trace($"End method IsConnectedToMainTerminal with {apiRes}");
                return apiRes;
            }
        }

        /// <summary>Производит комплексное сохранение внешних данных заказа на кухне и внешних данных его позиций.</summary>
        /// <param name="order">Заказ на кухне.</param>
        /// <param name="orderExternalData">Внешние данные заказа на кухне.</param>
        /// <param name="itemsExternalData">
        /// Внешние данные позиций заказа на кухне.
        /// Если для позиции не указаны (или указан пустой словарь) внешние данные, 
        /// то все внешние данные по указанному коду плагина у данной позиции будут удалены.
        /// </param>
        void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(
            [NotNull] IKitchenOrder order,
            [NotNull] IDictionary<string, ExternalDataItem> orderExternalData,
            [NotNull] IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            // Only order is validated. orderExternalData and itemsExternalData are neither
            // null-checked nor copied and go to the overload as passed. The trace interpolates the
            // dictionary objects themselves, which for a standard Dictionary prints the type name
            // rather than the entries.
            Log.Trace($"Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData with argument(s) order={order} orderExternalData={orderExternalData} itemsExternalData={itemsExternalData} ");

            // There is no extensionPoint test here, unlike the cash-register methods, so this call
            // is also accepted on an instance whose extensionPoint is nonzero.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Only the order is mapped to its source object. The cooking-item keys of
            // itemsExternalData remain the caller's API objects when handed on.
            var orderSrc = this.GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", this.plugin.Name);

                // The doc says an item with no data or an empty dictionary loses its external data
                // for this plugin's code; this wrapper does not apply that rule itself and passes
                // both dictionaries through in one call.
                this.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderSrc, orderExternalData, itemsExternalData);
                Log.Trace($"End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData");
            }
        }

        /// <summary>Производит комплексное удаление внешних данных заказа на кухне и внешних данных его позиций.</summary>
        /// <param name="order">Заказ на кухне.</param>
        /// <param name="orderExternalDataKeys">Коды внешних данных заказа на кухне, предназначенные для удаления.</param>
        /// <param name="itemsExternalDataKeys">Коды внешних данных позиций заказа на кухне, предназначенные для удаления.</param>
        void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(
            [NotNull] IKitchenOrder order,
            [NotNull] HashSet<string> orderExternalDataKeys,
            [NotNull] IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
        {
            // Mirrors the add method: order alone is null-checked and mapped, and the key sets are
            // passed on as given. An empty HashSet is forwarded like any other.
            Log.Trace($"Start method ComplexDeleteKitchenOrderAndItemsExternalData with argument(s) order={order} orderExternalDataKeys={orderExternalDataKeys} itemsExternalDataKeys={itemsExternalDataKeys} ");

            // No extensionPoint check and no credentials here either, so the call is accepted on
            // any instance of this service.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var orderSrc = this.GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", this.plugin.Name);

                // The order source and both key collections go to the overload in a single call,
                // so order-level and item-level removals are requested together rather than in two
                // calls.
                this.ComplexDeleteKitchenOrderAndItemsExternalData(orderSrc, orderExternalDataKeys, itemsExternalDataKeys);
                Log.Trace($"End method ComplexDeleteKitchenOrderAndItemsExternalData");
            }
        }
    }
}
