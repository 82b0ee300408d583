using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Задача для отправки PLU-кодов
    /// </summary>
    public class SendPluTask : ScaleRegisterTask
    {
        /// <summary>
        /// This stays null until it is set, since the constructor does not assign it. The list is
        /// held by reference.
        /// </summary>
        private List<SendPluItem> items;
        /// <summary>
        /// Список отправляемых на весы PLU-кодов
        /// </summary>
        public List<SendPluItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// When true, the buffer is cleared before the items are added, so earlier PLU data is
        /// dropped.
        /// </summary>
        private bool resetBuffer;
        /// <summary>
        /// Нужно ли сначала сбросить все данные в буфере
        /// </summary>
        public bool ResetBuffer
        {
            get { return resetBuffer; }
            set { resetBuffer = value; }
        }

        private bool startUpload;
        /// <summary>
        /// Нужно ли сразу после добавления PLU из списка начать загрузку на весы
        /// </summary>
        public bool StartUpload
        {
            get { return startUpload; }
            set { startUpload = value; }
        }

        // для сериализации
        protected SendPluTask() { }

        /// <summary>
        /// The items are not set here, so callers have to assign Items on their own or the list
        /// stays null.
        /// </summary>
        public SendPluTask(bool success, Guid? id, Guid? deviceId, bool resetBuffer, bool startUpload)
            : base(success, id, deviceId)
        {
            this.resetBuffer = resetBuffer;
            this.startUpload = startUpload;
        }
    }
}
