/*
 * Backs a dialog for choosing a delivery cancel cause together with an optional comment. The
 * options are the given causes, sorted by name and wrapped as read-only. Each change of
 * SelectedOption fires a callback that sets IsReady to whether a cause is selected. Result and
 * IsFastCancel are plain properties for the caller, and Title and Hint come from localized
 * resources.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using IxteMex.Common.Ui.Core;
using Core = Brarovo.CashServer.Services.Data;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    internal sealed class CancelCauseChooseModel : DisposableModelBase<CancelCauseChooseModel>, ICancelCauseChooseModel, ICommentedChooseModel<Core.IDeliveryCancelCause>
    {
        /// <summary>
        /// Объект обхода ошибок валидации.
        /// </summary>
        public string ValidationResult
        {
            get { return (string)GetValue(ValidationResultProperty); }
            private set { SetValue(ValidationResultPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey ValidationResultPropertyKey = DependencyPropertyHelper<CancelCauseChooseModel>
                .RegisterAttachedReadOnly(m => m.ValidationResult, new HandleChangesPropertyMetadata());
        public static readonly DependencyProperty ValidationResultProperty = ValidationResultPropertyKey.DependencyProperty;

        /// <summary>
        /// IsReady starts false and changes only through the selection callback.
        /// </summary>
        private static readonly DependencyPropertyKey IsReadyPropertyKey = DependencyPropertyHelper<CancelCauseChooseModel>
                .RegisterAttachedReadOnly(m => m.IsReady, new HandleChangesPropertyMetadata(false));
        public static readonly DependencyProperty IsReadyProperty = IsReadyPropertyKey.DependencyProperty;

        public static readonly DependencyProperty CommentProperty = Register(o => o.Comment);

        /// <summary>
        /// The new modifier hides a member of the same name inherited from the base type. This
        /// registration carries the callback that keeps IsReady in step with the selection.
        /// </summary>
        new public static readonly DependencyProperty SelectedOptionProperty =
            Register(o => o.SelectedOption, SelectedOptionChanged_UpdateCache);

        internal CancelCauseChooseModel(IEnumerable<Core.IDeliveryCancelCause> cancelCauses)
        {
            if (cancelCauses == null) throw new ArgumentNullException(nameof(cancelCauses));

            // The causes are copied and sorted once here, so later changes to the source sequence
            // do not reach Options.
            var options = new ObservableCollection<Core.IDeliveryCancelCause>(cancelCauses.OrderBy(cause => cause.Name));
            // The read-only wrapper lets consumers observe the list but not add or remove causes.
            Options = new ReadOnlyObservableCollection<Core.IDeliveryCancelCause>(options);
        }

        public bool Result { get; set; }
        public bool IsFastCancel { get; set; }

        public string Title
        {
            get { return OrderScreenLocalResources.CancelCauseChooseWindowTitle; }
        }

        public string Hint
        {
            get { return TableViewsLocalResources.CancelCause; }
        }

        public ReadOnlyObservableCollection<Core.IDeliveryCancelCause> Options { get; private set; }
        private void SelectedOptionPropertyChanged()
        {
            // A null selection, including clearing a previous one, sets IsReady back to false.
            IsReady = SelectedOption != null;
        }

        /// <summary>
        /// Static callback registered on SelectedOptionProperty; it forwards to the instance method
        /// that recomputes IsReady.
        /// </summary>
        private static void SelectedOptionChanged_UpdateCache(CancelCauseChooseModel self, Brarovo.Framework.DpChangedEventArgs<Core.IDeliveryCancelCause> e)
        {
            self.SelectedOptionPropertyChanged();
        }

        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        public Core.IDeliveryCancelCause SelectedOption
        {
            get { return (Core.IDeliveryCancelCause)GetValue(SelectedOptionProperty); }
            set { SetValue(SelectedOptionProperty, value); }
        }

        public bool IsReady
        {
            get { return (bool)GetValue(IsReadyProperty); }
            private set { SetValue(IsReadyPropertyKey, value); }
        }
    }
}
