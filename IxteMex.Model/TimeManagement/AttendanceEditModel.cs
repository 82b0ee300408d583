using System;
using System.Windows;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using Brarovo.CashServer.Services.Data;
using static IxteMex.Common.Ui.MvcFramework.View;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// Модель клиентской стороны редактирования записи о присутствии <see cref="IAttendance"/> (или о её создании).
    /// </summary>
    internal sealed class AttendanceEditModel : DisposableModelBase<AttendanceEditModel>, IAttendanceEditModel
    {
        #region Comment property

        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="Comment"/>.
        /// </summary>
        public static readonly DependencyProperty CommentProperty =
             Register(o => o.Comment);

        /// <summary>
        /// Комментарий для эффективного рабочего времени, применяемый при формировании эффективного рабочего времени в последней модификации.
        /// </summary>
        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        #endregion

        #region Begin property

        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="Begin"/>.
        /// </summary>
        public static readonly DependencyProperty BeginProperty =
             Register(o => o.Begin, DateTime.MaxValue, BeginChanged_UpdateCache);

        /// <summary>
        /// Время начала эффективного рабочего времени в последней модификации.
        /// </summary>
        public DateTime Begin
        {
            get { return (DateTime)GetValue(BeginProperty); }
            set { SetValue(BeginProperty, value); }
        }

        private static void BeginChanged_UpdateCache(AttendanceEditModel self, DpChangedEventArgs<DateTime> e)
        {
            self.BeginPropertyChanged();
        }

        #endregion

        #region End property

        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="End"/>.
        /// </summary>
        public static readonly DependencyProperty EndProperty =
             Register(o => o.End, DateTime.MaxValue, EndChanged_UpdateCache);

        /// <summary>
        /// Время конца эффективного рабочего времени в последней модификации.
        /// </summary>
        public DateTime End
        {
            get { return (DateTime)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }

        private static void EndChanged_UpdateCache(AttendanceEditModel self, DpChangedEventArgs<DateTime> e)
        {
            self.EndPropertyChanged();
        }

        #endregion

        #region Length property

        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="Length"/>.
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
             Register(o => o.Length, TimeSpan.Zero, LengthChanged_UpdateCache);

        /// <summary>
        /// Длительность эффективного рабочего времени.
        /// </summary>
        public TimeSpan Length
        {
            get { return (TimeSpan)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        private static void LengthChanged_UpdateCache(AttendanceEditModel self, DpChangedEventArgs<TimeSpan> e)
        {
            self.LengthPropertyChanged();
        }

        #endregion
        
        private readonly IAttendanceModel attendance;
        private readonly IUser user;

        private static readonly TimeSpan MaxTimeSpan = new TimeSpan(99, 59, 59);

        /// <summary>
        /// Запись о присутствии (или <c>null</c>, если запись создаётся).
        /// </summary>
        public IAttendanceModel Attendance
        {
            get { return attendance; }
        }

        /// <summary>
        /// Пользователь, с которым связана редактируемая запись.
        /// </summary>
        public IUser User
        {
            get { return user; }
        }

        /// <summary>
        /// Указывает должна ли запись быть удалена (в случае <see cref="Attendance"/> != null).
        /// </summary>
        /// <value>
        ///   <c>true</c> if deleted; otherwise, <c>false</c>.
        /// </value>
        public bool Deleted { get; set; }

        /// <summary>
        /// Initial End is the interval end; for an open interval it is the edited record's
        /// effective end when later than Begin, otherwise now, at least one minute after Begin.
        /// </summary>
        public AttendanceEditModel(IAttendanceModel attendance, ITimeIntervalModel timeInterval, IUser user)
        {
            this.attendance = attendance;
            if (attendance != null)
                Comment = attendance.Comment;
            this.user = user;

            var begin = timeInterval.Begin;
            DateTime end;
            if (timeInterval.End != null)
            {
                end = timeInterval.End.Value;
            }
            else
            {
                // Если это редактирование открытой записи, то синхронизируемся с ней.
                if (attendance != null && attendance.Effective != null &&
                    attendance.Effective.End != null && attendance.Effective.End.Value > begin)
                {
                    end = attendance.Effective.End.Value;
                }
                else
                {
                    // Иначе end -- текущее время.
                    var now = DateTime.Now;
                    end = now > begin.AddMinutes(1) ? now : begin.AddMinutes(1);
                }
            }

            // Suppresses the change handlers so setting Begin, End and Length does not recompute
            // them against one another.
            isUpdating = true;
            Begin = begin;
            End = end;
            Length = end - begin;
            isUpdating = false;
        }
        
        /// <summary>
        /// Guards against re-entry: each handler sets it while updating the other two properties.
        /// </summary>
        private bool isUpdating;

        private void BeginPropertyChanged()
        {
            if (isUpdating)
                return;

            isUpdating = true;
            var length = End - Begin;
            // A negative length shows as zero, while Begin and End stay as entered.
            Length = length > TimeSpan.Zero ? length : TimeSpan.Zero;
            if (length > MaxTimeSpan)
            {
                // Clamping is deferred through the dispatcher because isUpdating is still set
                // here; the later Begin change then runs the handler normally. Over 99:59:59,
                // Begin moves to End minus that.
                Dispatcher.BeginInvoke((Action)(() => Begin = End - MaxTimeSpan));
            }
            isUpdating = false;
        }

        private void EndPropertyChanged()
        {
            if (isUpdating)
                return;

            isUpdating = true;
            var length = End - Begin;
            Length = length > TimeSpan.Zero ? length : TimeSpan.Zero;
            if (length > MaxTimeSpan)
            {
                Dispatcher.BeginInvoke((Action)(() => End = Begin + MaxTimeSpan));
            }
            isUpdating = false;
        }

        private void LengthPropertyChanged()
        {
            if (isUpdating)
                return;

            isUpdating = true;

            var length = Length;
            // Changing Length keeps Begin and moves End.
            End = Begin.Add(length);
            
            if (length > MaxTimeSpan)
            {
                Dispatcher.BeginInvoke((Action)(() => Length = MaxTimeSpan));
            }
            isUpdating = false;
        }
    }
}
