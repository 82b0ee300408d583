/*
 * Runs application startup behind a loading screen while keeping the screen's text and buttons up
 * to date. The constructor starts DoStartup on a pool thread, and all model and dialog work inside
 * it is sent to the UI thread through UiDispatcher. Startup checks or registers the terminal,
 * which can prompt for connection settings, and starts the cash server alongside that check. It
 * then builds models and controllers, starts the ticker and raises the server-started event. A
 * false registration or startup result closes the app through CloseApp, and cancellation disposes
 * plugins and shuts the server down.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using log4net;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.ConnectionManager;
using Brarovo.CashServer.Services.Core;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using MainControllerInstance = IxteMex.Common.MainControllerInstance;

namespace IxteMex.Controllers
{
  internal sealed class LoadingScreenController : Controller
  {
    private readonly ILoadingScreenModel loadingScreenModel;
    private readonly CancellationToken cancel;
    /// <summary>
    /// Set by CloseApp and by the final startup step; once true, the final step no longer raises
    /// the server-started event.
    /// </summary>
    private bool operationCompleted;

    /// <summary>
    /// Read once when the controller is created: holding LeftShift at that moment forces the
    /// registration path even when the config says the terminal is registered.
    /// </summary>
    private readonly bool forceRegistration = Keyboard.IsKeyDown(Key.LeftShift);

    public LoadingScreenController(ILoadingScreenModel loadingScreenModel, CancellationToken cancellationToken)
    {
      if (loadingScreenModel == null)
      {
        throw new ArgumentNullException("loadingScreenModel");
      }

      cancel = cancellationToken;

      this.loadingScreenModel = loadingScreenModel;
      loadingScreenModel.IsCancelButtonVisible = Services.Config.CashServerConfig.ShowCancelButtonOnStart;

      Events.ApplicationLoadingCancel += (s, e) => CloseApp();
      // DoStartup runs off the UI thread, so nothing it does on the UI blocks the loading screen.
      Task.Run(new Action(DoStartup)).RethrowExceptionToUiThread(); 
    }

    /// <summary>
    /// Hides the progress bar while the dialog is open. Returns false when the dialog returns null.
    /// Otherwise it writes the values back into prms, with an empty URL or code stored as null and
    /// a non-empty URL normalized.
    /// </summary>
    private bool ShowServerConfigDialog(ServerConfigParams prms)
    {
      loadingScreenModel.IsProgressBarVisible = false;
      var serverConfigParams = ViewManager.ShowServerConnectionSettings(prms.ServerUrl, prms.UserName, prms.UserPassword, prms.Code, prms.ErrorMessage);
      loadingScreenModel.IsProgressBarVisible = true;
      if (serverConfigParams == null)
        return false;
      prms.ServerUrl = (serverConfigParams.ServerUrl.IsNullOrEmpty()) ? null : ServerUrlNormalizeIfRequired(serverConfigParams.ServerUrl);
      prms.UserName = serverConfigParams.UserName;
      prms.UserPassword = serverConfigParams.UserPassword;
      prms.Code = String.IsNullOrEmpty(serverConfigParams.Code) ? null : serverConfigParams.Code;
      return true;
    }

    private string ServerUrlNormalizeIfRequired(string serverUrl)
    {
      if (serverUrl == null) throw new ArgumentNullException("serverUrl");
      // ReSharper disable once StringLiteralTypo
      var normalizedUrl = UriNormalizer.NormalizeUrl(serverUrl, Uri.UriSchemeHttp, new List<string> { Uri.UriSchemeHttp, Uri.UriSchemeHttps });
      Log.Debug("ServerUrl after correction is \"" + normalizedUrl + "\"");
      return normalizedUrl;
    }

    private void OnCashServerStateChanged(string description, ServerState state, int timeout = 500)
    {
      // State changes can arrive off the UI thread, so the description is marshalled onto the
      // dispatcher before it touches the model.
      UiDispatcher.Execute(() => loadingScreenModel.Information = description, DispatcherPriority.Normal);
    }

    private Task<bool> CheckTerminalRegistered(CancellationToken cancel)
    { 
      var cashServerConfig = Services.Config.CashServerConfig;
      // The forced or unregistered path runs registration synchronously and returns an already
      // completed task. DoStartup checks for that case to close at once.
      if (forceRegistration || !cashServerConfig.TerminalRegistered)
      {
        return Task.FromResult(TryRegisterTerminal(null, cancel));
      }
      return Task.Run(() =>
      {
        var registrationResult = Services.RmsConnection.CheckTerminalRegistration(cashServerConfig.ServerUrl);
        if (registrationResult.IsSuccess) return true;
        // The failed check result is passed on so its error message appears in the first dialog.
        return TryRegisterTerminal(registrationResult, cancel);
      }, cancel);
    }

    /// <summary>
    /// Shows the dialog on the first pass only if the default code is missing, and on every later
    /// pass. Example: a default code is present and the first RegisterTerminal fails, so the second
    /// pass shows the dialog with that error. Returns false on a dismissed dialog or on
    /// cancellation.
    /// </summary>
    private bool TryRegisterTerminal(RegistrationResult registrationResult, CancellationToken cancel)
    {
      var configParams = Services.RmsConnection.GetDefaultServerConfigParams();
      var codeMissing = configParams.Code.IsNullOrEmpty();
      do
      {
        if (registrationResult != null && !registrationResult.IsSuccess) configParams.ErrorMessage = registrationResult.ErrorMessage;
        if (codeMissing)
        {
          if (!UiDispatcher.Execute(() => ShowServerConfigDialog(configParams), DispatcherPriority.Normal))
          {
            return false;
          }
        }
        if (cancel.IsCancellationRequested) return false;
        codeMissing = true;
        registrationResult = Services.RmsConnection.RegisterTerminal(configParams);
        if (cancel.IsCancellationRequested) return false;
      } while (!registrationResult.IsSuccess);
      return true;
    }

    private void CloseApp()
    {
      operationCompleted = true;
      // Shutdown is handed to TryStopServer as the action to run.
      MainControllerInstance.Instance.TryStopServer(Application.Current.Shutdown);
    }

    // ReSharper disable once MethodTooLong
    // ReSharper disable once CyclomaticComplexity
    // ReSharper disable once FunctionComplexityOverflow
    private void DoStartup()
    {
      var server = Services.CashServer;
      try
      {
        cancel.ThrowIfCancellationRequested();
        // Paired with the unsubscribe in finally, so the handler never outlives startup.
        server.OnServerStateChanged += OnCashServerStateChanged;

        // An already started server skips registration and startup and goes straight to the
        // started event.
        if (server.ServerState != ServerState.Started)
        {
          var checkTerminalRegisteredAsync = CheckTerminalRegistered(cancel);

          if (checkTerminalRegisteredAsync.IsCompleted && !checkTerminalRegisteredAsync.Result)
          {
            UiDispatcher.Execute(CloseApp);
            return;
          }

          // On the async path, a failed check closes the app through this continuation, possibly
          // while StartUp is still running.
          checkTerminalRegisteredAsync.ContinueWith(task =>
          {
            if (!task.Result)
            {
              UiDispatcher.Execute(CloseApp);
            }
          });
          
          cancel.ThrowIfCancellationRequested();

          // Runs concurrently with the registration check task.
          if (!server.StartUp(cancel))
          {
            UiDispatcher.Execute(CloseApp);
            return;
          }

          cancel.ThrowIfCancellationRequested();

          // Blocks until the check ends. On false, the continuation has already scheduled
          // CloseApp, so this only returns.
          if (!checkTerminalRegisteredAsync.Result) return; // если правильность зарегистрированной терминала не проверилась выходим

          cancel.ThrowIfCancellationRequested();
           
          // Creates models and controllers in a fixed order on the UI thread, checking
          // cancellation between steps so that a cancel skips the rest.
          UiDispatcher.Execute(() =>
          {
            try
            {
              if (cancel.IsCancellationRequested) return;

              ModelFactory.EnsurePrimaryModelsCreated();

              if (cancel.IsCancellationRequested) return;

              Controllers.EnsureCookedProductsControllerCreated();
              MainControllerInstance.Instance.MainWindow.SetCookedProductsModel(ModelFactory.CookedProducts);

              if (cancel.IsCancellationRequested) return;

              Controllers.CreateBackgroundDeliveryControllers(isNoUI: false);

              if (cancel.IsCancellationRequested) return;

              Controllers.EnsurePbxControllerCreated(ModelFactory.PbxModel);

              if (cancel.IsCancellationRequested) return;

              Controllers.EnsureTapiControllerCreated(ModelFactory.TapiModel);

              if (cancel.IsCancellationRequested) return;

              Controllers.EnsureTelephonyCallsHandlerControllerCreated();

              if (cancel.IsCancellationRequested) return;

              Controllers.EnsureBraratroCard51AdditionalOperationsControllerCreated();

              if (cancel.IsCancellationRequested) return;
              
              Services.Plugins.NotifyModelsCreated();
            }
            catch (ObjectDisposedException)
            {
              // A disposed object is tolerated only while cancelling or stopping; otherwise it is
              // rethrown.
              if (!cancel.IsCancellationRequested && !MainControllerInstance.Instance.Stopping)
              {
                throw;
              }
            }
          });

          cancel.ThrowIfCancellationRequested();

          Ticker.Instance.Start();
        }

        cancel.ThrowIfCancellationRequested();
        
        UiDispatcher.Execute(() =>
        {
          if (cancel.IsCancellationRequested) return;
          // Skips raising the started event if CloseApp has already run.
          if (operationCompleted) return;

          Events.OnCashServerStarted(null);
          
          #pragma warning disable 618
          Mouse.UpdateCursor();
          #pragma warning restore 618

          operationCompleted = true;
        }, DispatcherPriority.Normal);
      }
      catch (OperationCanceledException)
      {
                // Cancellation tears down plugins and the server instead of closing through
                // CloseApp.
                Services.Plugins.Dispose();
        server.Shutdown();
      }
      finally
      {
        server.OnServerStateChanged -= OnCashServerStateChanged;
      }
    }
  }
}
