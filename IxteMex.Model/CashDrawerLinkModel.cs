/*
 * Holds the data for one link between a cafe session, a cash drawer holder and a list of users,
 * exposing them through ICashDrawerLinkModel for binding. The constructor rejects null arguments,
 * stores them and builds a single display string of user names once. Cash drawer and cash register
 * are not stored but read from the holder on each access. CanUnbind is a dependency property that
 * the constructor turns on only when at least one user is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class CashDrawerLinkModel : Common.Ui.MvcFramework.ModelBase<CashDrawerLinkModel>, ICashDrawerLinkModel
    {
        private readonly String userNames;

        public CashDrawerLinkModel(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IList<IUser> users)
        {
            if (cafeSession == null) throw new ArgumentNullException("cafeSession");
            if (cashDrawerHolder == null) throw new ArgumentNullException("cashDrawerHolder");
            if (users == null) throw new ArgumentNullException("users");

            CafeSession = cafeSession;
            CashDrawerHolder = cashDrawerHolder;
            Users = users;
            // Built once, so later changes to the list are not reflected. No users gives an empty
            // string, one user gives that user's name, and more are joined with "; ", so users
            // named X and Y give "X; Y".
            userNames = users.Any() ? (users.Count > 1 ? String.Join("; ", users.Select(user => user.Name)) : users.First().Name) : String.Empty;
            // With an empty list CanUnbind keeps its registered default.
            if (Users.Any())
            {
                CanUnbind = true;
            }
        }

        public static readonly DependencyProperty CanUnbindProperty = Register((CashDrawerLinkModel o) => o.CanUnbind);
        public bool CanUnbind
        {
            get { return (bool)GetValue(CanUnbindProperty); }
            set { SetValue(CanUnbindProperty, value); }
        }

        #region ICashDrawerLinkModel

        public ICafeSession CafeSession { get; private set; }
        public ICashDrawerHolder CashDrawerHolder { get; private set; }
        /// <summary>
        /// Reads through the holder on every get, so replacing the holder's drawer is seen here.
        /// </summary>
        public ICashDrawer CashDrawer { get { return CashDrawerHolder.CashDrawer; } }
        public ICashRegister CashRegister { get { return CashDrawerHolder.CashRegister; } }
        public IEnumerable<IUser> Users { get; private set; }
        public String UserNames { get { return userNames; } }

        #endregion

    }
}
