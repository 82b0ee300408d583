/*
 * Holds the state of a prompt that asks a user to prove permissions, by card or by PIN typed on an
 * attached digit numpad. The constructor stores the permissions and whether all of them or any one
 * is needed, plus user type, an optional allowed user and display texts. Empty description and
 * action texts fall back to generated or default strings when read. Error, IsError and
 * IsKeyboardInput are dependency properties so the UI can follow their changes.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;
using JetBrains.Annotations;

namespace IxteMex.Model
{
	internal sealed class PermissionsModel : DisposableModelBase<PermissionsModel>, IPermissionsModel
	{
		public static readonly DependencyProperty ErrorProperty = Register(o => o.Error);
		public static readonly DependencyProperty IsErrorProperty = Register(o => o.IsError);
		/// <summary>
		/// Keyboard input is off until set.
		/// </summary>
		public static readonly DependencyProperty IsKeyboardInputProperty = Register(o => o.IsKeyboardInput, false);

		public PermissionsModel(
			IEnumerable<Permission> permissions,
			PermissionsCheckMode checkMode,
			string description,
			UserType userType,
			[CanBeNull] IUser allowedUser,
			string action,
            string title,
            string cancelBtnText = null)
        {
            // The digit-string input is created with 8 and true, and is disposed together with
            // this model.
            PinpadNumpadState = AddDisposable(ModelFactory.GetDigitStringValueInput(8, true));
            CheckMode = checkMode;
			Description = description;
			UserType = userType;
			AllowedUser = allowedUser;
			Action = action;
            Title = title;

            // Only null falls back to the localized cancel text; an empty string is kept as given.
            CancelButtonText = cancelBtnText ?? CommonUILocalResources.CANCEL;
            // A null list becomes an empty array and null entries are dropped, so later code can
            // call GetLocalName on each element without checks.
            Permissions = permissions == null ? new Permission[0] : permissions.Where(p => p != null).ToArray();
		}

        public IDigitStringValueInputModel PinpadNumpadState { get; }

        public Permission[] Permissions { get; }

		public PermissionsCheckMode CheckMode { get; }

		/// <summary>
		/// An empty or null description is replaced by the permission names joined with the
		/// on-screen separators (forEventLog false).
		/// </summary>
		public string DescriptionString => Description.IsNullOrEmpty()
            ? GetDescriptionByPermissions(false)
            : Description;

		private string Description { get; }

		public UserType UserType { get; }

		[CanBeNull]
		public IUser AllowedUser { get; }

		public string ActionString => Action.IsNullOrEmpty()
            ? CommonLocalResources.RollUpCard
            : Action;

		private string Action { get; }

		public AuthCard AuthCard { get; set; }

        public string Title { get; }

        public string CancelButtonText { get; }
		
		/// <summary>
		/// Read from configuration on every access, not cached.
		/// </summary>
		public bool AllowHandCardRoll => Services.Config.CashServerConfig.AllowHandCardRoll;

		/// <summary>
		/// Joins the localized names with the separator for the check mode. For example, mode All
		/// with permissions A and B gives A, the all-separator, then B; no permissions give an
		/// empty string. The default uses the event-log separators.
		/// </summary>
		public string GetDescriptionByPermissions(bool forEventLog = true)
		{
			var valueForCheckAll = forEventLog ? CommonUILocalResources.PermissionNameSeparatorForEventLogCheckAll : CommonUILocalResources.PermissionNameSeparatorCheckAll;
			var valueForCheckAny = forEventLog ? CommonUILocalResources.PermissionNameSeparatorForEventLogCheckAny : CommonUILocalResources.PermissionNameSeparatorCheckAny;
			return string.Join(
				CheckMode == PermissionsCheckMode.All
					? valueForCheckAll
					: valueForCheckAny,
				Permissions.Select(perm => perm.GetLocalName()).ToArray());
		}

		public string Error
		{
			get { return (string)GetValue(ErrorProperty); }
			set { SetValue(ErrorProperty, value); }
		}

		public bool IsError
		{
			get { return (bool)GetValue(IsErrorProperty); }
			set { SetValue(IsErrorProperty, value); }
		}

		public bool IsKeyboardInput
		{
			get { return (bool)GetValue(IsKeyboardInputProperty); }
			set { SetValue(IsKeyboardInputProperty, value); }
		}
	}
}
