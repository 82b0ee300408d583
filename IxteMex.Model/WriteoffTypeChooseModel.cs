/*
 * Builds the state of a write-off dialog from a chosen removal reason and the order items being
 * removed. The constructor turns the reason's write-off flags into a list of methods and
 * preselects the first. It also flattens the items for display and computes counts, a price and a
 * summary line, then calls UpdateSelectedWriteoffType. That method derives the OK state and the
 * two text rows from SelectedWriteoffType and SelectedUser. Nothing in this class calls it again,
 * so whoever changes either value must call it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель "Выбор способа списания".
    /// </summary>
    /// <remarks>
    /// Модель, которая обрабатывает выбор способа списания.
    /// Также содержит модель, которая обрабатывает выбор причины списания.<para/>
    /// Из доступных способов списания формируется список для отображения.<para/>
    /// Для определения количества блюд и услуг, отправленных в списание, используются соответствующие свойства модели.
    /// </remarks>
    internal sealed class WriteoffTypeChooseModel : DisposableModelBase<WriteoffTypeChooseModel>, IWriteoffTypeChooseModel
    {
        public static readonly DependencyProperty SelectedWriteoffTypeProperty =
            DependencyPropertyHelper<WriteoffTypeChooseModel>.Register(
                owner => owner.SelectedWriteoffType);

        public static readonly DependencyProperty IsOkEnableProperty =
            DependencyPropertyHelper<WriteoffTypeChooseModel>.Register(
                owner => owner.IsOkEnable, false);

        /// <summary>
        /// Read-only properties are registered through a key. The key stays private, so only this
        /// class can set FirstRow, while the public identifier below serves bindings.
        /// </summary>
        private static readonly DependencyPropertyKey FirstRowPropertyKey =
            DependencyPropertyHelper<WriteoffTypeChooseModel>.RegisterReadOnly(
                owner => owner.FirstRow, string.Empty);

        /// <summary>
        /// Must stay below FirstRowPropertyKey: static fields initialize in textual order, and
        /// reading the key before it is assigned throws a NullReferenceException. SecondRowProperty
        /// follows the same rule.
        /// </summary>
        public static readonly DependencyProperty FirstRowProperty = FirstRowPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SecondRowPropertyKey =
            DependencyPropertyHelper<WriteoffTypeChooseModel>.RegisterReadOnly(
                owner => owner.SecondRow, string.Empty);

        public static readonly DependencyProperty SecondRowProperty = SecondRowPropertyKey.DependencyProperty;

        /// <summary>
        /// Filled only in the constructor, in the fixed order cafe, waiter, user.
        /// </summary>
        private readonly List<WriteoffTypeInfo> writeoffTypes;
        /// <summary>
        /// The waiter name given to the constructor; it is shown as the second row for the waiter
        /// method.
        /// </summary>
        private readonly string defaultUserName;

        /// <summary>
        /// Способы списания
        /// </summary>
        public ReadOnlyCollection<WriteoffTypeInfo> WriteoffTypes
        {
            // Returns a new read-only wrapper on each read, so callers cannot add or remove
            // methods.
            get { return writeoffTypes.AsReadOnly(); }
        }

        /// <summary>
        /// Выбранный пользователь
        /// </summary>
        public IUser SelectedUser { get; set; }

        /// <summary>
        /// Результат выбора способа списания
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Количество блюд
        /// </summary>
        /// <remarks>
        /// Определяет количество блюд, отправленных в списание.
        /// </remarks>
        public int ItemsCount { get;}

        /// <summary>
        /// Количество услуг
        /// </summary>
        /// <remarks>
        /// Определяет количество услуг, не отправленных в списание.
        /// </remarks>
        public int ServicesCount { get; }

        /// <summary>
        /// Цена блюд
        /// </summary>
        /// <remarks>
        /// Определяет цену списанных блюд.
        /// </remarks>
        public decimal ItemsPrice { get; }

        /// <summary>
        /// Модель, которая отвечает за выбор причины списания
        /// </summary>
        public IRemovalTypeChooseModel RemovalTypeChooseModel { get; }

        /// <summary>
        /// Блюда, которые отправляются в списание
        /// </summary>
        public IEnumerable<IOrderItemModel> ItemsForDelete { get; }

        /// <summary>
        /// Строка с информацией об отправке в списание определенного количества блюд и невозможности списания определенного количества услуг
        /// </summary>
        public string ItemsToWriteOffInfo { get;}

        /// <summary>
        /// Throws ArgumentNullException for any null argument.
        /// removalTypeChooseModel.SelectedOption is read at once, so it must already be set.
        /// </summary>
        public WriteoffTypeChooseModel(IRemovalTypeChooseModel removalTypeChooseModel,
                                       IReadOnlyCollection<IOrderItemModel> itemsForDelete,
                                       string waiterName)
        {
            if (removalTypeChooseModel == null)
            {
                throw new ArgumentNullException("removalTypeChooseModel");
            }
            if (itemsForDelete == null)
            {
                throw new ArgumentNullException("itemsForDelete");
            }
            if (waiterName == null)
            {
                throw new ArgumentNullException("waiterName");
            }

            defaultUserName = waiterName;

            writeoffTypes = new List<WriteoffTypeInfo>();
            // Each flag set on the chosen reason adds one method. Example: with Waiter and User
            // set, the list is [Waiter, User] and the waiter method is preselected below.
            if (removalTypeChooseModel.SelectedOption.WriteoffType.HasFlag(WriteoffType.Cafe))
            {
                writeoffTypes.Add(new WriteoffTypeInfo(OrderScreenLocalResources.CafeDeletionMethod, WriteoffType.Cafe));
            }
            if (removalTypeChooseModel.SelectedOption.WriteoffType.HasFlag(WriteoffType.Waiter))
            {
                writeoffTypes.Add(new WriteoffTypeInfo(OrderScreenLocalResources.WaiterDeletionMethod, WriteoffType.Waiter));
            }
            if (removalTypeChooseModel.SelectedOption.WriteoffType.HasFlag(WriteoffType.User))
            {
                writeoffTypes.Add(new WriteoffTypeInfo(OrderScreenLocalResources.UserDeletionMethod, WriteoffType.User));
            }

            // Keeps dishes and compound items, replaces each combo with its children and drops
            // other item types. ToList fixes the result so that all the counts below read the same
            // list.
            itemsForDelete = itemsForDelete.OfType<IOrderItemWithDishModelBase>()
                                           .Concat<IOrderItemModel>(itemsForDelete.OfType<IOrderItemCompoundModel>()).Concat(itemsForDelete.OfType<IOrderItemComboModel>().SelectMany(c => c.Children)).ToList();

            // Throws ArgumentOutOfRangeException when the reason enables no method, because the
            // list is then empty.
            SelectedWriteoffType = writeoffTypes[0];
            // GetLinearItems is lazy, so ItemsForDelete is rebuilt on every enumeration and
            // reflects each item's Deleted state at that time.
            ItemsForDelete = GetLinearItems(itemsForDelete);

            this.RemovalTypeChooseModel = removalTypeChooseModel;
            // ItemsCount and ServicesCount split the list by IsWriteOffAvailable, so together they
            // equal its length. Items marked Deleted still count here, though GetLinearItems skips
            // them.
            ItemsCount = itemsForDelete.Count(model => model.IsWriteOffAvailable);
            ServicesCount = itemsForDelete.Count(model => !model.IsWriteOffAvailable);
            // Products count only when write-off is available; compounds and modifiers always
            // count. Example: available products at 100 and 50, an unavailable product at 30 and a
            // compound at 80 give 100 + 50 + 80 = 230.
            ItemsPrice = itemsForDelete.OfType<IOrderItemProductModel>()
                                       .Where(model => model.IsWriteOffAvailable)
                                       .Sum(item => item.PriceWithChildren)
                         + 
                         itemsForDelete.OfType<IOrderItemCompoundModel>()
                                       .Sum(item => item.PriceWithChildren)
                         + 
                         itemsForDelete.OfType<IOrderItemModifierModel>()
                                       .Sum(item => item.Price);

            // The format string is chosen from the single, plural and many variants by ItemsCount,
            // then filled with it. The services sentence is appended only when some items cannot
            // be written off.
            StringBuilder sb = new StringBuilder(string.Format(LanguageUtils.SelectWordFormAccordingToCount(ItemsCount, OrderScreenLocalResources.WriteOffSingleDishFormatString, OrderScreenLocalResources.WriteOffPluralDishFormatString, OrderScreenLocalResources.WriteOffManyDishFormatString), ItemsCount));
            if (ServicesCount > 0)
            {
                sb.Append(string.Format(LanguageUtils.SelectWordFormAccordingToCount(ServicesCount, OrderScreenLocalResources.DoNotWriteOffSingleServicesCountFormatString, OrderScreenLocalResources.DoNotWriteOffPluralServicesCountFormatString, OrderScreenLocalResources.DoNotWriteOffManyServicesCountFormatString), ServicesCount));
            }
            ItemsToWriteOffInfo = sb.ToString();

            // Runs last, after SelectedWriteoffType is set, so the rows and the OK state match the
            // preselected method.
            UpdateSelectedWriteoffType();
        }

        /// <summary>
        /// Flattens the items into display order: each non-deleted top-level item, then its
        /// children; Deleted is checked only at the top level. Time-pay services yield their linear
        /// children with dish. Products yield their linear children cast to leaf modifiers.
        /// Compounds yield their own modifiers, then each component followed by its modifiers.
        /// Modifiers for which IsPayFreeModifierThatMustBeHidden returns true are skipped.
        /// </summary>
        private static IEnumerable<IOrderItemModel> GetLinearItems(IEnumerable<IOrderItemModel> items)
        {
            foreach(var item in items.Where(item => !item.Deleted))
            {
                yield return item;

                var i = item as IOrderItemTimePayServiceModel;
                if (i != null)
                    foreach(IOrderItemChildWithDishModelBase j in i.LinearChildrenWithDish)
                        yield return j;

                var product = item as IOrderItemProductModel;
                if (product != null)
                    foreach (var k in product.LinearChildrenWithDish.Cast<IOrderItemLeafModifierModel>()
                                                                     .Where(m => !m.ChoiceBindingEntry.IsPayFreeModifierThatMustBeHidden(m.Parent.Amount,
                                                                                                                                         m.Price,
                                                                                                                                         m.ChoiceBindingEntry.GetDefaultAmount(product.BaseOrderItem))))
                        yield return k;

                var compound = item as IOrderItemCompoundModel;
                if (compound != null)
                {
                    foreach (var m in compound.Modifiers.Where(m => !m.ChoiceBindingEntry.IsPayFreeModifierThatMustBeHidden(m.Parent.Amount,
                                                                                                                            m.Price,
                                                                                                                            m.ChoiceBindingEntry.GetDefaultAmount(compound.CompoundOrderItem))))
                        yield return m;

                    foreach (var component in compound.Components)
                    {
                        yield return component;

                        // The default amount comes from the primary or the secondary component of
                        // the compound order item, according to IsPrimary.
                        foreach (var o in component.Modifiers.Where(m => !m.ChoiceBindingEntry.IsPayFreeModifierThatMustBeHidden(m.Parent.Amount,
                                                                                                                                 m.Price,
                                                                                                                                 m.ChoiceBindingEntry.GetDefaultAmount(component.IsPrimary ? compound.CompoundOrderItem.PrimaryComponent : compound.CompoundOrderItem.SecondaryComponent))))
                            yield return o;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes IsOkEnable, FirstRow and SecondRow. A null method shows the selection prompt.
        /// Cafe shows only its text, while the waiter and user methods show the user label above a
        /// name.
        /// </summary>
        public void UpdateSelectedWriteoffType()
        {
            // Evaluated before the branches, so the button is disabled even in the prompt state,
            // and while the user method has no user chosen yet.
            IsOkEnable = SelectedWriteoffType != null
                         && (SelectedWriteoffType.WriteoffType != WriteoffType.User || SelectedUser != null);

            if (SelectedWriteoffType == null)
            {
                FirstRow = string.Empty;
                SecondRow = OrderScreenLocalResources.SelectDeletionMethodWindowText;
            }
            else if (SelectedWriteoffType.WriteoffType == WriteoffType.Cafe)
            {
                FirstRow = string.Empty;
                SecondRow = OrderScreenLocalResources.CafeDeletionMethodWindowText;
            }
            else if (SelectedWriteoffType.WriteoffType == WriteoffType.Waiter)
            {
                FirstRow = OrderScreenLocalResources.UserDeletionMethodWindowText;
                // The waiter method always shows the waiter passed to the constructor, whatever
                // SelectedUser holds.
                SecondRow = defaultUserName;
            }
            else if (SelectedWriteoffType.WriteoffType == WriteoffType.User)
            {
                FirstRow = OrderScreenLocalResources.UserDeletionMethodWindowText;
                // Reads SelectedUser when the user method is selected. The row stays empty until a
                // user is chosen.
                SecondRow = SelectedUser?.Name ?? string.Empty;
            }
            else
            {
                // Reached for any other WriteoffType value; the public setter accepts any
                // WriteoffTypeInfo.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Первая строка на странице
        /// </summary>
        public string FirstRow
        {
            get => (string) GetValue(FirstRowProperty);
            // The private setter writes through the key, so code outside the class can only read
            // this property.
            private set => SetValue(FirstRowPropertyKey, value);
        }

        /// <summary>
        /// Вторая строка на странице
        /// </summary>
        public string SecondRow
        {
            get => (string) GetValue(SecondRowProperty);
            private set => SetValue(SecondRowPropertyKey, value);
        }

        /// <summary>
        /// Возможность закрытия модели
        /// </summary>
        public bool IsOkEnable
        {
            get => (bool) GetValue(IsOkEnableProperty);
            // The setter is public, but the next UpdateSelectedWriteoffType call overwrites the
            // value.
            set => SetValue(IsOkEnableProperty, value);
        }

        /// <summary>
        /// Starts as the first available method; null shows the selection prompt. After a change,
        /// UpdateSelectedWriteoffType must run to refresh the rows.
        /// </summary>
        public WriteoffTypeInfo SelectedWriteoffType
        {
            get => (WriteoffTypeInfo) GetValue(SelectedWriteoffTypeProperty);
            set => SetValue(SelectedWriteoffTypeProperty, value);
        }
    }
}
