using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Данные отсканированного идентификационного кода
    /// </summary>
    public class OrderItemIdentifierCode
    {
        public OrderItemIdentifierCode()
        {
        }
        
        /// <summary>
        /// The handlers list is stored as passed in, without a copy.
        /// </summary>
        public OrderItemIdentifierCode(Guid id, IdentifierCode code, IdentifierCodeFlags flags, IList<OrderItemCodeHandler> handlers = null)
        {
            Id = id;
            Code = code;
            Flags = flags;
            Handlers = handlers;
        }
        
        /// <summary>
        /// Идентификатор позиции заказа в системе
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Идентификационный код
        /// </summary>
        public IdentifierCode Code { get; set; }

        /// <summary>
        /// Флаги кода, используется для установки режима верификации кода (hand/hand) и для проверки ФФД1.1 или ФФД1.2 (isFfd12)
        /// </summary>
        public IdentifierCodeFlags Flags { get; set; }
        
        public IList<OrderItemCodeHandler> Handlers { get; set; }
    }
}
