/*
 * Wraps one telephone call for display. The constructor stores the normalized phone number, the
 * call's parent line name and a display name, then records the call itself through Update. Later
 * Update calls replace only SourceCall, so the phone number, line name and display text keep their
 * values from construction. These four are read-only outside the class; Index is the one property
 * callers can set.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Ui;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class TapiCallInfoModel : ModelBase<TapiCallInfoModel>, ITapiCallInfoModel
    {
        /// <summary>
        /// callInfo and displayName must be non-null. normalizedPhone is not checked and may be
        /// stored as null.
        /// </summary>
        public TapiCallInfoModel(ICallInfo callInfo, string normalizedPhone, string displayName)
        {
            if (callInfo == null)
                throw new ArgumentNullException("callInfo");
            if (displayName == null)
                throw new ArgumentNullException("displayName");

            PhoneNumber = normalizedPhone;
            // The line name is copied only once, here; Update does not refresh it from a later
            // call info.
            ParentLineName = callInfo.ParentLineName;
            CallDisplayData = displayName;
            Update(callInfo);
        }

        /// <summary>
        /// Rejects null and swaps in the new call info without touching any other property.
        /// </summary>
        public void Update(ICallInfo callInfo)
        {
            if (callInfo == null)
                throw new ArgumentNullException("callInfo");

            SourceCall = callInfo;
        }

        #region Routing data members

        /// <summary>
        /// This is the only key registered with a default, string.Empty, although the constructor
        /// always overwrites it with a non-null name.
        /// </summary>
        private static readonly DependencyPropertyKey CallDisplayDataPropertyKey =
            DependencyPropertyHelper<TapiCallInfoModel>.RegisterReadOnly(o => o.CallDisplayData, string.Empty);
        public static readonly DependencyProperty CallDisplayDataProperty = CallDisplayDataPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SourceCallPropertyKey =
            DependencyPropertyHelper<TapiCallInfoModel>.RegisterReadOnly(o => o.SourceCall);
        public static readonly DependencyProperty SourceCallProperty = SourceCallPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PhoneNumberPropertyKey =
            DependencyPropertyHelper<TapiCallInfoModel>.RegisterReadOnly(o => o.PhoneNumber);
        public static readonly DependencyProperty PhoneNumberProperty = PhoneNumberPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ParentLineNamePropertyKey =
            DependencyPropertyHelper<TapiCallInfoModel>.RegisterReadOnly(o => o.ParentLineName);
        public static readonly DependencyProperty ParentLineNameProperty = ParentLineNamePropertyKey.DependencyProperty;

        /// <summary>
        /// The only property registered as writable from outside; nothing in this class assigns it,
        /// so its value comes from callers.
        /// </summary>
        public static readonly DependencyProperty IndexProperty = DependencyPropertyHelper<TapiCallInfoModel>.Register(o => o.Index);

        #endregion

        public string CallDisplayData
        {
            get { return GetValue<string>(CallDisplayDataProperty); }
            private set { SetValue(CallDisplayDataPropertyKey, value); }
        }

        public ICallInfo SourceCall
        {
            get { return GetValue<ICallInfo>(SourceCallProperty); }
            private set { SetValue(SourceCallPropertyKey, value); }
        }

        public string PhoneNumber
        {
            get { return GetValue<string>(PhoneNumberProperty); }
            private set { SetValue(PhoneNumberPropertyKey, value); }
        }

        public string ParentLineName
        {
            get { return GetValue<string>(ParentLineNameProperty); }
            private set { SetValue(ParentLineNamePropertyKey, value); }
        }

        public int Index
        {
            get { return GetValue<int>(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }
    }
}
