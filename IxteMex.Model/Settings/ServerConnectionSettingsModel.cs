/*
 * Holds the input for connecting to a server in one of two ways: a URL with a user name and
 * password, or a connection code. It also keeps read-only flags that say whether that input is
 * usable. A static DependenciesTracker recomputes each flag when any property listed for it
 * changes. IsValidInput is derived from two other derived flags, so an edit to Code updates
 * IsConnectionCodeValid, and that update then feeds IsValidInput. The constructor creates a
 * six-digit input owned by this model and assigns every input before tracking starts.
 */
using System;
using System.Linq;
using System.Windows;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.Settings
{
    internal sealed class ServerConnectionSettingsModel : DisposableModelBase<ServerConnectionSettingsModel>,
                                                          IServerConnectionSettingsModel
    {
        #region Fields

        #region Dependency Properties

        #region Urls

        public static readonly DependencyProperty ServerUrlProperty =
            Register<string>(o => o.ServerUrl);

        #endregion

        #region User name

        public static readonly DependencyProperty UserNameProperty =
            Register<string>(o => o.UserName);

        #endregion

        #region User password

        public static readonly DependencyProperty UserPasswordProperty =
            Register<string>(o => o.UserPassword);

        #endregion

        #region ErrorMessage

        public static readonly DependencyProperty ErrorMessageProperty =
            Register<string>(o => o.ErrorMessage);

        #endregion

        #region Code

        public static readonly DependencyProperty CodeProperty =
            Register<string>(o => o.Code);

        #endregion

        /// <summary>
        /// The key stays private so that only code holding it, here the tracker, can write the
        /// flag. The public DependencyProperty below is for reading and binding.
        /// </summary>
        private static readonly DependencyPropertyKey IsConnectionCodeValidPropertyKey =
            RegisterReadOnly<bool>(o => o.IsConnectionCodeValid);

        public static readonly DependencyProperty IsConnectionCodeValidProperty =
            IsConnectionCodeValidPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsNotEmptyConnectionCodePropertyKey =
            RegisterReadOnly<bool>(o => o.IsNotEmptyConnectionCode);

        public static readonly DependencyProperty IsNotEmptyConnectionCodeProperty =
            IsNotEmptyConnectionCodePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsServerConnectionPropertiesValidPropertyKey =
            RegisterReadOnly<bool>(o => o.IsServerConnectionPropertiesValid);

        public static readonly DependencyProperty IsServerConnectionPropertiesValidProperty =
            IsServerConnectionPropertiesValidPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidInputPropertyKey =
            RegisterReadOnly<bool>(o => o.IsValidInput);

        public static readonly DependencyProperty IsValidInputProperty =
            IsValidInputPropertyKey.DependencyProperty;
        #endregion

        #region Tracker

        /// <summary>
        /// The tracker is static and shared by all instances, and each rule names the properties
        /// that trigger it. The code is valid only if it is non-empty, all digits and exactly six
        /// characters long. For example, "123456" passes, while "12345", "12a456" and null all
        /// fail. The server flag needs ServerUrl, UserName and UserPassword all to be non-empty.
        /// IsValidInput is true if either route is valid. For example, Code "123456" with an empty
        /// password still gives true.
        /// </summary>
        private static readonly DependenciesTracker<ServerConnectionSettingsModel> Tracker =
                new DependenciesTracker<ServerConnectionSettingsModel>()
                    .AddDependency(IsConnectionCodeValidPropertyKey,
                                   m => !String.IsNullOrEmpty(m.Code) && m.Code.All(Char.IsDigit) && m.Code.Length == 6,
                                   CodeProperty)
                    .AddDependency(IsNotEmptyConnectionCodePropertyKey, m => !String.IsNullOrEmpty(m.Code),
                                   CodeProperty)
                    .AddDependency(IsServerConnectionPropertiesValidPropertyKey,
                                   m =>
                                   !String.IsNullOrEmpty(m.ServerUrl) && !String.IsNullOrEmpty(m.UserName) &&
                                   !String.IsNullOrEmpty(m.UserPassword), ServerUrlProperty, UserNameProperty, UserPasswordProperty)
                    .AddDependency(IsValidInputPropertyKey,
                                   m =>
                                   m.IsConnectionCodeValid || m.IsServerConnectionPropertiesValid,
                                   IsConnectionCodeValidProperty, IsServerConnectionPropertiesValidProperty);

        #endregion

        #endregion

        /// <summary>
        /// Only a null URL together with a null code is rejected. Empty strings, or a URL without
        /// credentials, are accepted here and are simply reported as invalid by the derived flags.
        /// </summary>
        public ServerConnectionSettingsModel(string serverUrl, string userName,
                                             string userPassword, string code, string errorMessage)
        {
            if (serverUrl == null && code == null)
                throw new ArgumentException("Server url and code are empty.");

            // AddDisposable ties the numpad input's lifetime to this model. The 6 matches the
            // length that the code rule demands.
            PinpadNumpadState = AddDisposable(ModelFactory.GetDigitStringValueInput(6, false));
            ServerUrl = serverUrl;
            UserName = userName;
            UserPassword = userPassword;
            Code = code;
            ErrorMessage = errorMessage;
            
            // Starts the shared tracker on this instance after the five inputs above have been
            // assigned.
            StartTracking(Tracker);
        }

        #region Properties

        #region ServerConnectionSettingsModel

        public string ServerUrl
        {
            get { return (string) GetValue(ServerUrlProperty); }
            set { SetValue(ServerUrlProperty, value); }
        }

        public string UserName
        {
            get { return (string) GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }

        public string UserPassword
        {
            get { return (string) GetValue(UserPasswordProperty); }
            set { SetValue(UserPasswordProperty, value); }
        }

        public string ErrorMessage
        {
            get { return (string) GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public string Code
        {
            get { return (string) GetValue(CodeProperty); }
            set { SetValue(CodeProperty, value);
            }
        }

        /// <summary>
        /// Has no setter. The value is written only through IsConnectionCodeValidPropertyKey, by
        /// the tracker rule that watches Code.
        /// </summary>
        public bool IsConnectionCodeValid
        {
            get { return (bool) GetValue(IsConnectionCodeValidProperty); }
        }

        /// <summary>
        /// This flag only checks that the code is non-empty, so it can be true while
        /// IsConnectionCodeValid is false, for example for "12".
        /// </summary>
        public bool IsNotEmptyConnectionCode
        {
            get { return (bool) GetValue(IsNotEmptyConnectionCodeProperty); }
        }

        public bool IsServerConnectionPropertiesValid
        {
            get { return (bool) GetValue(IsServerConnectionPropertiesValidProperty); }
        }

        /// <summary>
        /// Combines the two routes with OR, so a complete set of credentials makes this true even
        /// if Code is malformed.
        /// </summary>
        public bool IsValidInput
        {
            get { return (bool) GetValue(IsValidInputProperty); }
        }
        #endregion
        /// <summary>
        /// Created once in the constructor and disposed together with the model, so it has no
        /// setter.
        /// </summary>
        public IDigitStringValueInputModel PinpadNumpadState { get; }
        #endregion
    }
}
