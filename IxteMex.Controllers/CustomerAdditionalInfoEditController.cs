using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Controllers.Core;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер редактирования дополнительной информации о покупателе.
    /// </summary>
    internal sealed class CustomerAdditionalInfoEditController : Controller
    {
        #region Private Fields (model)
        
        /// <summary>Модель дополнительной информации о покупателе.</summary>
        private readonly ICustomerAdditionalInfoModel customerAdditionalInfo;

        #endregion
        
        #region Constructor

        /// <summary>
        /// Создаёт экземпляр класса <see cref="CustomerAdditionalInfoEditController"/>.
        /// </summary>
        /// <param name="customerAdditionalInfo">Модель дополнительной информации о покупателе.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="customerAdditionalInfo"/> равен <c>null</c>.</exception>
        public CustomerAdditionalInfoEditController(ICustomerAdditionalInfoModel customerAdditionalInfo)
        {
            // A null model is rejected here so that the event handlers below can use it without
            // checking.
            if (customerAdditionalInfo == null)
              throw new ArgumentNullException("customerAdditionalInfo");
            
            this.customerAdditionalInfo = customerAdditionalInfo;
            
            // These are subscriptions to static events with no matching unsubscribe in this class,
            // so the handlers keep running for as long as the events hold this instance.
            IxteMex.Common.Ui.MvcFramework.Events.CustomerEditEmail += Events_CustomerEditEmail;
            IxteMex.Common.Ui.MvcFramework.Events.CustomerEditBirthdate += Events_CustomerEditBirthdate;
            IxteMex.Common.Ui.MvcFramework.Events.CustomerEditGender += Events_CustomerEditGender;
        }
        
        #endregion        
        
        #region Event dispatchers
        
        /// <summary>
        /// Обработка события нажатия на кнопку изменения Email'а покупателя.
        /// </summary>
        private void Events_CustomerEditEmail(object sender, RoutedEventArgs e)
        {
            // The current e-mail is passed in as the starting value of the popup.
            var newEmail = CustomerEditHelper.EditEmails(ViewManager, customerAdditionalInfo, customerAdditionalInfo.Email);
            // A null result means the popup was left without a change, so the stored e-mail stays
            // as it is.
            if (newEmail == null)
                // if user exit without changing (null)
                return;
            
            customerAdditionalInfo.Email = newEmail;
        }
        
        /// <summary>
        /// Обработка события нажатия на кнопку изменения даты рождения покупателя.
        /// </summary>
        private void Events_CustomerEditBirthdate(object sender, RoutedEventArgs e)
        {
            // When no birth date is stored, the date popup opens on today's date. Whatever the
            // popup returns is written back without any check.
            customerAdditionalInfo.Birthdate = ViewManager.ShowDateNumpadPopup(customerAdditionalInfo.Birthdate ?? DateTime.Today, null, null, null);
        }
        
        /// <summary>
        /// Обработка события нажатия на кнопку изменения пола покупателя.
        /// </summary>
        private void Events_CustomerEditGender(object sender, RoutedEventArgs e)
        {
            // An empty Maybe means no gender was chosen, and in that case the stored gender is
            // kept.
            Maybe<Gender> result = ViewManager.ShowGenderSelectPopup(customerAdditionalInfo.Gender);
            if (result.HasValue)
                customerAdditionalInfo.Gender = result.Value;
        }
        
        #endregion
    }
}
