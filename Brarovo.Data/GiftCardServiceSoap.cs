[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContract(Namespace = "http://plustech/giftcardservice", ConfigurationName = "GiftCardServiceSoap")]
public interface GiftCardServiceSoap {
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/LogUser", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    LogUserResponse LogUser(LogUserRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/OpenShift", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    OpenShiftResponse OpenShift(OpenShiftRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/CloseShift", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    CloseShiftResponse CloseShift(CloseShiftRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ActivateCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ActivateCardResponse ActivateCard(ActivateCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ActivateCardEx", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ActivateCardExResponse ActivateCardEx(ActivateCardExRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ActivateFreeCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ActivateFreeCardResponse ActivateFreeCard(ActivateFreeCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/RedeemCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    RedeemCardResponse RedeemCard(RedeemCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/RedeemCardEx", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    RedeemCardExResponse RedeemCardEx(RedeemCardExRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/RedeemCardDiscount", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    RedeemCardDiscountResponse RedeemCardDiscount(RedeemCardDiscountRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ProcessPurchase", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ProcessPurchaseResponse ProcessPurchase(ProcessPurchaseRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ActivateBonus", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ActivateBonusResponse ActivateBonus(ActivateBonusRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ActivateRedeemCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ActivateRedeemCardResponse ActivateRedeemCard(ActivateRedeemCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/AuthorizeAmount", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    AuthorizeAmountResponse AuthorizeAmount(AuthorizeAmountRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/VoidAuthorization", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    VoidAuthorizationResponse VoidAuthorization(VoidAuthorizationRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ConfirmAuthorization", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ConfirmAuthorizationResponse ConfirmAuthorization(ConfirmAuthorizationRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/AddAmount", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    AddAmountResponse AddAmount(AddAmountRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/AddAmountEx", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    AddAmountExResponse AddAmountEx(AddAmountExRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/AddFreeAmount", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    AddFreeAmountResponse AddFreeAmount(AddFreeAmountRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/AddRedeemCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    AddRedeemCardResponse AddRedeemCard(AddRedeemCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/AddBonus", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    AddBonusResponse AddBonus(AddBonusRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ReturnAmount", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ReturnAmountResponse ReturnAmount(ReturnAmountRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/RecallBonus", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    RecallBonusResponse RecallBonus(RecallBonusRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ReturnDepositAmount", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ReturnDepositAmountResponse ReturnDepositAmount(ReturnDepositAmountRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/AdjustBalance", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    AdjustBalanceResponse AdjustBalance(AdjustBalanceRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/VoidTransaction", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    VoidTransactionResponse VoidTransaction(VoidTransactionRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ReplaceCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ReplaceCardResponse ReplaceCard(ReplaceCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/ChangePIN", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    ChangePINResponse ChangePIN(ChangePINRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/GetCardInfo", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    GetCardInfoResponse GetCardInfo(GetCardInfoRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/GetCustomerInfoByCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    GetCustomerInfoByCardResponse GetCustomerInfoByCard(GetCustomerInfoByCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/CancelCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    CancelCardResponse CancelCard(CancelCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/StopCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    StopCardResponse StopCard(StopCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/RestoreCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    RestoreCardResponse RestoreCard(RestoreCardRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/GetTransReport", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    GetTransReportResponse GetTransReport(GetTransReportRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/GetTranHistoryReport", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    GetTranHistoryReportResponse GetTranHistoryReport(GetTranHistoryReportRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/GetTranSummaryReport", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    GetTranSummaryReportResponse GetTranSummaryReport(GetTranSummaryReportRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/GetCardTranHistoryReport", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    GetCardTranHistoryReportResponse GetCardTranHistoryReport(GetCardTranHistoryReportRequest request);
    
    [System.ServiceModel.OperationContract(Action = "http://plustech/giftcardservice/RemoveCard", ReplyAction = "*")]
    [System.ServiceModel.XmlSerializerFormat]
    RemoveCardResponse RemoveCard(RemoveCardRequest request);
}
