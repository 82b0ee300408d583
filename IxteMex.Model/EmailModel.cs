using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using static Brarovo.Framework.Common.StringExtensions;

namespace IxteMex.Model
{
    /// <summary>
    /// An editable e-mail of a customer, the e-mail counterpart of PhoneModel.
    /// </summary>
    internal sealed class EmailModel : ModelBase<EmailModel>, IEmailModel
    {
        public static readonly DependencyProperty EmailProperty = Register(o => o.Email, string.Empty,
            (_1, _2) => { },
            EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty CommentProperty = Register(o => o.Comment, string.Empty,
            (_1, _2) => { },
            EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        public static readonly DependencyProperty IsMainProperty = Register(o => o.IsMain);

        public EmailModel()
        {
        }

        public EmailModel(Email email)
        {
            Email = email.Value;
            Comment = email.Comment;
            IsMain = email.IsMain;
        }

        public Email ToEmail()
        {
            return new Email(Email.Trim(), IsMain, Comment.TrimSafe());
        }

        public string Email
        {
            get { return (string)GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }

        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        public bool IsMain
        {
            get { return (bool)GetValue(IsMainProperty); }
            set { SetValue(IsMainProperty, value); }
        }
    }
}
