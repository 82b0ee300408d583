using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Controllers {
  /// <summary>
  /// Контроллер операций с пользователями.
  /// </summary>
  internal sealed class UserOperationController : OperationsController, IUserOperationController {
    /// <summary>
    /// Built once per controller and frozen, so every search popup reuses the same property set.
    /// </summary>
    private readonly SearchAlgorithm<UserSelectionResult> usersSearchAlgorithm = CreateUsersSearcherAlgorithm();
    /// <summary>
    /// Выводит на экран окно поиска пользователя с указанными возможностями.
    /// </summary>
    /// <param name="userType">Ограничения поиска.</param>
    /// <param name="title">Заголовок окна.</param>
    /// <param name="validationCallback">Метод проверки результата.</param>
    public UserSelectionResult SearchUser(UserType userType,
      string title,
      Func<UserSelectionResult, ValidationResult> validationCallback = null) {
      if (title == null)
        throw new ArgumentNullException("title");


      // System users are always hidden. UserType.NONE means no role filter; any other value
      // matches if the user shares at least one flag bit. Employees must belong to the current
      // department, while non-employees pass regardless.
      Func<IUser, bool> condition = user =>
        (!user.IsSystem) &&
        ((userType == UserType.NONE) || ((user.Type & userType) != 0)) &&
        ((!user.IsEmployee) || user.AssignedToCurrentDepartment);

      return SearchUser(condition, title, validationCallback);
    }

    /// <summary>
    /// Выводит на экран окно поиска пользователя с указанными возможностями.
    /// </summary>
    /// <param name="condition">Ограничения поиска.</param>
    /// <param name="title">Заголовок окна.</param>
    /// <param name="validationCallback">Метод проверки результата.</param>
    public UserSelectionResult SearchUser(Func<IUser, bool> condition,
      string title,
      Func<UserSelectionResult, ValidationResult> validationCallback = null) {
      if (condition == null)
        throw new ArgumentNullException("condition");
      if (title == null)
        throw new ArgumentNullException("title");

      // Deleted users never reach the condition; the list is sorted by name so the popup opens in
      // alphabetical order.
      var users = Services.ServerEntities.GetAllNotDeleted<IUser>().Where(condition).OrderBy(user => user.Name);

      var result = ViewManager.ShowUserSearchPopup(
        users.Select(user => new UserSelectionResult(user)).OrderBy(selectionResult => selectionResult.User.Name),
        usersSearchAlgorithm,
        u => u.Matches.Object.User.SearchDetailedInfo(),
        title,
        validationCallback);
      // A null result means the popup was closed without a choice, and callers get null.
      return result == null ? null : result.Object;
    }

    private static SearchAlgorithm<UserSelectionResult> CreateUsersSearcherAlgorithm() {
      // Name is the only property given an explicit label. MainRole may be absent, so the
      // null-conditional keeps users without a role searchable by their other fields.
      return new SearchAlgorithm<UserSelectionResult>().AddProperty(o => o.User.Name, "Name")
        .AddProperty(o => o.User.FirstName)
        .AddProperty(o => o.User.MiddleName)
        .AddProperty(o => o.User.LastName)
        .AddProperty(o => o.User.Card)
        .AddProperty(o => o.User.MainRole?.Name)
        .AddProperty(o => o.User.CellPhone)
        .AddProperty(o => o.User.LegalAddress)
        .Freeze();
    }
  }
}
