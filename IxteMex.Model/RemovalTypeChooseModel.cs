/*
 * Holds the state of a dialog in which the user picks a removal type and, if that type requires
 * it, enters a comment. Options are fixed at construction and sorted by name. Changes to
 * SelectedOption or Comment go through the registered change callbacks to UpdateState, which
 * recomputes State, ValidationResult and IsValidComment. IsReady is not set directly: the State
 * change callback derives it, so it is true only in the Ready state. Choosing a new option copies
 * its default comment into Comment until the user's text is found to differ from a default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
	// ReSharper disable once UnusedMember.Global
	internal sealed class RemovalTypeChooseModel : DisposableModelBase<RemovalTypeChooseModel>, IRemovalTypeChooseModel
	{
		private static readonly DependencyPropertyKey ValidationResultPropertyKey =
			DependencyPropertyHelper<RemovalTypeChooseModel>.RegisterAttachedReadOnly(m => m.ValidationResult, new HandleChangesPropertyMetadata());

		// ReSharper disable once UnusedMember.Global
		public static readonly DependencyProperty ValidationResultProperty = ValidationResultPropertyKey.DependencyProperty;

		/// <summary>
		/// The default is NeedToSelectType, so a fresh model is not ready. StatePropertyChanged
		/// keeps IsReady in step with each later change.
		/// </summary>
		private static readonly DependencyPropertyKey StatePropertyKey =
			DependencyPropertyHelper<RemovalTypeChooseModel>.RegisterAttachedReadOnly(m => m.State,
				new HandleChangesPropertyMetadata(RemovalTypeChooseModelState.NeedToSelectType, StatePropertyChanged));

		// ReSharper disable once UnusedMember.Global
		public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsReadyPropertyKey =
			DependencyPropertyHelper<RemovalTypeChooseModel>.RegisterAttachedReadOnly(m => m.IsReady, new HandleChangesPropertyMetadata(false));

		public static readonly DependencyProperty IsReadyProperty = IsReadyPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsValidCommentPropertyKey =
			DependencyPropertyHelper<RemovalTypeChooseModel>.RegisterAttachedReadOnly(m => m.IsValidComment, new HandleChangesPropertyMetadata(false));

		public static readonly DependencyProperty IsValidCommentProperty = IsValidCommentPropertyKey.DependencyProperty;

		// ReSharper disable once UnusedMember.Global
		public static readonly DependencyProperty CommentProperty =
			Register(o => o.Comment, CommentChanged_UpdateCache);

		// ReSharper disable once UnusedMember.Global
		public static readonly DependencyProperty SelectedOptionProperty =
			Register(o => o.SelectedOption, SelectedOptionChanged_UpdateCache);

		public bool Result { get; set; }

		public bool CanCancel { get; set; }

		public string ValidationResult
		{
			get { return (string)GetValue(ValidationResultProperty); }
			private set { SetValue(ValidationResultPropertyKey, value); }
		}

		public bool IsReady
		{
			get { return (bool)GetValue(IsReadyProperty); }
			private set { SetValue(IsReadyPropertyKey, value); }
		}

		public bool IsValidComment
		{
			get { return (bool)GetValue(IsValidCommentProperty); }
			private set { SetValue(IsValidCommentPropertyKey, value); }
		}

		public RemovalTypeChooseModelState State
		{
			get { return (RemovalTypeChooseModelState)GetValue(StateProperty); }
			private set { SetValue(StatePropertyKey, value); }
		}

		public string Title
		{
			get
			{
				// The fast-cancel flag is fixed in the constructor, so the title does not change
				// for the life of the model.
				return !isFastCancel
					? OrderScreenLocalResources.RemovalTypeChooseWindowTitle
					: OrderScreenLocalResources.RemovalTypeChooseInFastCancelWindowTitle;
			}
		}

		public string Hint { get { return TableViewsLocalResources.RemovalType; } }

		public ReadOnlyObservableCollection<IRemovalTypeModel> Options { get; }

		internal RemovalTypeChooseModel(IEnumerable<IRemovalTypeModel> removalTypes, bool anyItemsForPurchase, bool isFastCancel)
		{
			if (removalTypes == null)
				throw new ArgumentNullException(nameof(removalTypes));
			this.anyItemsForPurchase = anyItemsForPurchase;
			this.isFastCancel = isFastCancel;
			// Options are sorted by Name once. The read-only wrapper below lets the view observe
			// the list but not change it.
			var options = new ObservableCollection<IRemovalTypeModel>(removalTypes.OrderBy(removalType => removalType.Name));
			Options = new ReadOnlyObservableCollection<IRemovalTypeModel>(options);
			// The registered default is false, so without this line the comment would show as
			// invalid before anything is selected.
			IsValidComment = true;
		}

		public bool AnyItemsForPurchase => anyItemsForPurchase;

		public string Comment
		{
			get { return (string)GetValue(CommentProperty); }
			set { SetValue(CommentProperty, value); }
		}

		public IRemovalTypeModel SelectedOption
		{
			get { return (IRemovalTypeModel)GetValue(SelectedOptionProperty); }
			set { SetValue(SelectedOptionProperty, value); }
		}

		/// <summary>
		/// Once this is set, no code shown here clears it. After that, switching options never
		/// overwrites the user's comment.
		/// </summary>
		private bool commentModified = false;

		private readonly bool anyItemsForPurchase;
		private readonly bool isFastCancel;

		private void CommentPropertyChanged() => UpdateState();

		/// <summary>
		/// Choosing a type that has an Account while not all cafe sessions are open resets State
		/// to NeedToSelectType and leaves Comment untouched. The selection itself still holds.
		/// </summary>
		private void SelectedOptionPropertyChanged(DpChangedEventArgs<IRemovalTypeModel> e)
		{
			var newValue = e.NewValue;
			var oldValue = e.OldValue;

			if(newValue?.Account != null && !Services.CafeSessions.IsAllCafeSessionsOpen)
			{
				State = RemovalTypeChooseModelState.NeedToSelectType;
				return;
			}
			// This runs before Comment may be replaced below. Assigning Comment then runs
			// UpdateState again through the Comment callback, so the state reflects the new
			// comment.
			UpdateState();

			if (newValue == null)
				return;

			// If the text no longer matches the previous option's default, the user has edited it.
			// For example, if A's default is "x" and Comment is "y", switching to B keeps "y".
			if (oldValue != null && Comment != oldValue.Comment)
				commentModified = true;
			// Text typed before the first selection counts as the user's own and is kept.
			if (oldValue == null && !string.IsNullOrEmpty(Comment))
				commentModified = true;

			if (!commentModified)
				Comment = newValue.Comment;
		}

		private static void ValidationResultPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var self = (RemovalTypeChooseModel)d;
			var validationResult = (string)e.NewValue;
			self.IsReady = string.IsNullOrWhiteSpace(validationResult);
		}

		private static void StatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var self = (RemovalTypeChooseModel)d;
			var state = (RemovalTypeChooseModelState)e.NewValue;
			// This is the only place shown that sets IsReady after construction.
			self.IsReady = state == RemovalTypeChooseModelState.Ready;
		}

		private void UpdateState()
		{
			if (SelectedOption == null)
			{
				State = RemovalTypeChooseModelState.NeedToSelectType;
				ValidationResult = string.Empty;
				return;
			}

			// A type that does not require a reason is Ready as soon as it is chosen. A type that
			// requires one is Ready only when IsRequiredCommentSpecified accepts the current
			// comment.
			State = SelectedOption.ReasonRequired
				? IsRequiredCommentSpecified(Comment, SelectedOption.Comment) ? RemovalTypeChooseModelState.Ready : RemovalTypeChooseModelState.NeedToSpecifyComment
				: RemovalTypeChooseModelState.Ready;
			ValidationResult = State == RemovalTypeChooseModelState.NeedToSpecifyComment ?
				TableViewsLocalResources.RemovalTypePleaseSpecifyComment : string.Empty;
			// This is false only when a comment is required and the field is empty. A comment
			// equal to the default leaves State not Ready but keeps IsValidComment true.
			IsValidComment = State != RemovalTypeChooseModelState.NeedToSpecifyComment || !string.IsNullOrEmpty(Comment);
		}

		private static bool IsRequiredCommentSpecified(string currentComment, string defaultComment)
		{
			// Only trailing whitespace is removed. "Broken  " equals the default "Broken" and is
			// rejected, while " Broken" differs and is accepted. A string of spaces becomes empty
			// and is rejected.
			currentComment = currentComment?.TrimEnd();
			if (string.IsNullOrEmpty(currentComment))
				return false;
			// ReSharper disable once ConvertIfStatementToReturnStatement
			if (currentComment == defaultComment)
				return false;
			return true;
		}

		private static void CommentChanged_UpdateCache(RemovalTypeChooseModel self, DpChangedEventArgs<string> e) { self.CommentPropertyChanged(); }

		private static void SelectedOptionChanged_UpdateCache(RemovalTypeChooseModel self, DpChangedEventArgs<IRemovalTypeModel> e) { self.SelectedOptionPropertyChanged(e); }
	}
}
