#pragma warning disable 1591

using System.Xml.Serialization;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetTranSummaryReport", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetTranSummaryReportRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public ReportTranObject obj;
    
    public GetTranSummaryReportRequest() {
    }
    
    public GetTranSummaryReportRequest(ReportTranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetTranSummaryReportResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetTranSummaryReportResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public string GetTranSummaryReportResult;
    
    public GetTranSummaryReportResponse() {
    }
    
    public GetTranSummaryReportResponse(string GetTranSummaryReportResult) {
        this.GetTranSummaryReportResult = GetTranSummaryReportResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetCardTranHistoryReport", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetCardTranHistoryReportRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public ReportTranObject obj;
    
    public GetCardTranHistoryReportRequest() {
    }
    
    public GetCardTranHistoryReportRequest(ReportTranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetCardTranHistoryReportResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetCardTranHistoryReportResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public string GetCardTranHistoryReportResult;
    
    public GetCardTranHistoryReportResponse() {
    }
    
    public GetCardTranHistoryReportResponse(string GetCardTranHistoryReportResult) {
        this.GetCardTranHistoryReportResult = GetCardTranHistoryReportResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RemoveCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RemoveCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RemoveCardRequest() {
    }
    
    public RemoveCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RemoveCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RemoveCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RemoveCardResponse() {
    }
    
    public RemoveCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class GiftCardServiceSoapClient : System.ServiceModel.ClientBase<GiftCardServiceSoap>, GiftCardServiceSoap {
    
    public GiftCardServiceSoapClient() {
    }
    
    public GiftCardServiceSoapClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public GiftCardServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public GiftCardServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public GiftCardServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public LogUserResponse LogUser(LogUserRequest request) {
        return base.Channel.LogUser(request);
    }
    
    public OpenShiftResponse OpenShift(OpenShiftRequest request) {
        return base.Channel.OpenShift(request);
    }
    
    public CloseShiftResponse CloseShift(CloseShiftRequest request) {
        return base.Channel.CloseShift(request);
    }
    
    public ActivateCardResponse ActivateCard(ActivateCardRequest request) {
        return base.Channel.ActivateCard(request);
    }
    
    public ActivateCardExResponse ActivateCardEx(ActivateCardExRequest request) {
        return base.Channel.ActivateCardEx(request);
    }

    public ActivateFreeCardResponse ActivateFreeCard(ActivateFreeCardRequest request) {
        return base.Channel.ActivateFreeCard(request);
    }
    
    public RedeemCardResponse RedeemCard(RedeemCardRequest request) {
        return base.Channel.RedeemCard(request);
    }
    
    public RedeemCardExResponse RedeemCardEx(RedeemCardExRequest request) {
        return base.Channel.RedeemCardEx(request);
    }
    
    public RedeemCardDiscountResponse RedeemCardDiscount(RedeemCardDiscountRequest request) {
        return base.Channel.RedeemCardDiscount(request);
    }
    
    public ProcessPurchaseResponse ProcessPurchase(ProcessPurchaseRequest request) {
        return base.Channel.ProcessPurchase(request);
    }
    
    public ActivateBonusResponse ActivateBonus(ActivateBonusRequest request) {
        return base.Channel.ActivateBonus(request);
    }
    
    public ActivateRedeemCardResponse ActivateRedeemCard(ActivateRedeemCardRequest request) {
        return base.Channel.ActivateRedeemCard(request);
    }
    
    public AuthorizeAmountResponse AuthorizeAmount(AuthorizeAmountRequest request) {
        return base.Channel.AuthorizeAmount(request);
    }
    
    public VoidAuthorizationResponse VoidAuthorization(VoidAuthorizationRequest request) {
        return base.Channel.VoidAuthorization(request);
    }
    
    public ConfirmAuthorizationResponse ConfirmAuthorization(ConfirmAuthorizationRequest request) {
        return base.Channel.ConfirmAuthorization(request);
    }
    
    public AddAmountResponse AddAmount(AddAmountRequest request) {
        return base.Channel.AddAmount(request);
    }
    
    public AddAmountExResponse AddAmountEx(AddAmountExRequest request) {
        return base.Channel.AddAmountEx(request);
    }
    
    public AddFreeAmountResponse AddFreeAmount(AddFreeAmountRequest request) {
        return base.Channel.AddFreeAmount(request);
    }
    
    public AddRedeemCardResponse AddRedeemCard(AddRedeemCardRequest request) {
        return base.Channel.AddRedeemCard(request);
    }
    
    public AddBonusResponse AddBonus(AddBonusRequest request) {
        return base.Channel.AddBonus(request);
    }
    
    public ReturnAmountResponse ReturnAmount(ReturnAmountRequest request) {
        return base.Channel.ReturnAmount(request);
    }
    
    public RecallBonusResponse RecallBonus(RecallBonusRequest request) {
        return base.Channel.RecallBonus(request);
    }
    
    public ReturnDepositAmountResponse ReturnDepositAmount(ReturnDepositAmountRequest request) {
        return base.Channel.ReturnDepositAmount(request);
    }
    
    public AdjustBalanceResponse AdjustBalance(AdjustBalanceRequest request) {
        return base.Channel.AdjustBalance(request);
    }
    
    public VoidTransactionResponse VoidTransaction(VoidTransactionRequest request) {
        return base.Channel.VoidTransaction(request);
    }
    
    public ReplaceCardResponse ReplaceCard(ReplaceCardRequest request) {
        return base.Channel.ReplaceCard(request);
    }
    
    public ChangePINResponse ChangePIN(ChangePINRequest request) {
        return base.Channel.ChangePIN(request);
    }
    
    public GetCardInfoResponse GetCardInfo(GetCardInfoRequest request) {
        return base.Channel.GetCardInfo(request);
    }
    
    public GetCustomerInfoByCardResponse GetCustomerInfoByCard(GetCustomerInfoByCardRequest request) {
        return base.Channel.GetCustomerInfoByCard(request);
    }
    
    public CancelCardResponse CancelCard(CancelCardRequest request) {
        return base.Channel.CancelCard(request);
    }
    
    public StopCardResponse StopCard(StopCardRequest request) {
        return base.Channel.StopCard(request);
    }
    
    public RestoreCardResponse RestoreCard(RestoreCardRequest request) {
        return base.Channel.RestoreCard(request);
    }
    
    public GetTransReportResponse GetTransReport(GetTransReportRequest request) {
        return base.Channel.GetTransReport(request);
    }
    
    public GetTranHistoryReportResponse GetTranHistoryReport(GetTranHistoryReportRequest request) {
        return base.Channel.GetTranHistoryReport(request);
    }
    
    public GetTranSummaryReportResponse GetTranSummaryReport(GetTranSummaryReportRequest request) {
        return base.Channel.GetTranSummaryReport(request);
    }
    
    public GetCardTranHistoryReportResponse GetCardTranHistoryReport(GetCardTranHistoryReportRequest request) {
        return base.Channel.GetCardTranHistoryReport(request);
    }
    
    public RemoveCardResponse RemoveCard(RemoveCardRequest request) {
        return base.Channel.RemoveCard(request);
    }
}

#pragma warning restore 1591
