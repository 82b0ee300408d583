namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    /// <summary>
    /// Режим фильтра при выборе одного типа доставок, курьерская или самовывоз
    /// </summary>
    public enum SingleCourierAndSelfServiceFilterMode {
        /// <summary>
        /// По курьерским
        /// </summary>
        ByCourier,
        /// <summary>
        /// По самовывозу
        /// </summary>
        SelfService,
        /// <summary>
        /// По курьерским и самовывозу
        /// </summary>
        ByCourierAndSelfService
    }
}
