/*
 * Holds the state of a dialog that edits a time-based service's time limit. The dialog wraps a
 * supplied time-span input and seeds the input's default from the service's current limit. It
 * exposes CanPressOk, which a static tracker keeps true only while the entered span is not zero.
 */
using System;
using System.Linq.Expressions;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework.Common.ObjectPaths;
using System.Windows;

namespace IxteMex.Model
{
    internal sealed class TimePayServiceTimeLimitEditModel : DisposableModelBase<TimePayServiceTimeLimitEditModel>, ITimePayServiceTimeLimitEditModel
    {
        public TimePayServiceTimeLimitEditModel(IOrderItemTimePayServiceModel timePayService, ITimeSpanValueInputModel inputValue)
        {
            if (timePayService == null)
                throw new ArgumentNullException(nameof(timePayService));
            if (inputValue == null)
                throw new ArgumentNullException(nameof(inputValue));

            InputValue = inputValue;
            TimePayService = timePayService;
            // When TimeLimit is null this gives TimeSpan.Zero.
            inputValue.DefaultValue = timePayService.TimeLimit.GetValueOrDefault();

            // Tracking starts only after InputValue is assigned, because the dependency reads it.
            StartTracking(tracker);
        }

        public ITimeSpanValueInputModel InputValue { get; }

        public bool Ok { get; set; }

        public TimeSpan? Length { get; set; }


        public IOrderItemTimePayServiceModel TimePayService { get; }


        #region CanPressOk dependency property

        private static readonly DependencyPropertyKey CanPressOkPropertyKey =
            ModelBase<TimePayServiceTimeLimitEditModel>.RegisterReadOnly(m => m.CanPressOk);


        public static readonly DependencyProperty CanPressOkProperty =
            CanPressOkPropertyKey.DependencyProperty;

        public bool CanPressOk => (bool)GetValue(CanPressOkProperty);

        #endregion

        static TimePayServiceTimeLimitEditModel()
        {
            // The path runs from InputValue to its TimeSpanValueProperty, so CanPressOk is
            // recomputed whenever the input's value changes. For example, an entry of 00:30
            // enables OK, while 00:00 disables it. The tracker field's initializer runs before
            // this static constructor body, so it is not null here.
            tracker.AddDependency(CanPressOkPropertyKey,
                m => m.InputValue.TimeSpanValue != TimeSpan.Zero,
                ObjectPath.Create<TimePayServiceTimeLimitEditModel>(m => m.InputValue)
                    .Combine(ValueInput.TimeSpanValueInputModel.TimeSpanValueProperty));
        }

        /// <summary>
        /// One tracker is shared by all instances and is configured once, in the static
        /// constructor.
        /// </summary>
        private static readonly DependenciesTracker<TimePayServiceTimeLimitEditModel> tracker =
            new DependenciesTracker<TimePayServiceTimeLimitEditModel>();
    }
}
