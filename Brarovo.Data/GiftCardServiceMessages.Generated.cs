// The request/response messages of GiftCardServiceSoap's operations that GiftCardServicesV2.Generated.cs
// does not hold, in the same generated form: a wrapped message carrying one TranObject (ReportTranObject
// for the reports, which answer with a string).
#pragma warning disable 1591

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="LogUser", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class LogUserRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public LogUserRequest() {
    }
    
    public LogUserRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="LogUserResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class LogUserResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public LogUserResponse() {
    }
    
    public LogUserResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="OpenShift", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class OpenShiftRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public OpenShiftRequest() {
    }
    
    public OpenShiftRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="OpenShiftResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class OpenShiftResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public OpenShiftResponse() {
    }
    
    public OpenShiftResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="CloseShift", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class CloseShiftRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public CloseShiftRequest() {
    }
    
    public CloseShiftRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="CloseShiftResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class CloseShiftResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public CloseShiftResponse() {
    }
    
    public CloseShiftResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateCardRequest() {
    }
    
    public ActivateCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateCardResponse() {
    }
    
    public ActivateCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateCardEx", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateCardExRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateCardExRequest() {
    }
    
    public ActivateCardExRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateCardExResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateCardExResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateCardExResponse() {
    }
    
    public ActivateCardExResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateFreeCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateFreeCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateFreeCardRequest() {
    }
    
    public ActivateFreeCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateFreeCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateFreeCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateFreeCardResponse() {
    }
    
    public ActivateFreeCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RedeemCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RedeemCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RedeemCardRequest() {
    }
    
    public RedeemCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RedeemCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RedeemCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RedeemCardResponse() {
    }
    
    public RedeemCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RedeemCardEx", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RedeemCardExRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RedeemCardExRequest() {
    }
    
    public RedeemCardExRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RedeemCardExResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RedeemCardExResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RedeemCardExResponse() {
    }
    
    public RedeemCardExResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RedeemCardDiscount", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RedeemCardDiscountRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RedeemCardDiscountRequest() {
    }
    
    public RedeemCardDiscountRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RedeemCardDiscountResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RedeemCardDiscountResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RedeemCardDiscountResponse() {
    }
    
    public RedeemCardDiscountResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPurchase", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ProcessPurchaseRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ProcessPurchaseRequest() {
    }
    
    public ProcessPurchaseRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPurchaseResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ProcessPurchaseResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ProcessPurchaseResponse() {
    }
    
    public ProcessPurchaseResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateBonus", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateBonusRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateBonusRequest() {
    }
    
    public ActivateBonusRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateBonusResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateBonusResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateBonusResponse() {
    }
    
    public ActivateBonusResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateRedeemCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateRedeemCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateRedeemCardRequest() {
    }
    
    public ActivateRedeemCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ActivateRedeemCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ActivateRedeemCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ActivateRedeemCardResponse() {
    }
    
    public ActivateRedeemCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AuthorizeAmount", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AuthorizeAmountRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AuthorizeAmountRequest() {
    }
    
    public AuthorizeAmountRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AuthorizeAmountResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AuthorizeAmountResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AuthorizeAmountResponse() {
    }
    
    public AuthorizeAmountResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="VoidAuthorization", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class VoidAuthorizationRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public VoidAuthorizationRequest() {
    }
    
    public VoidAuthorizationRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="VoidAuthorizationResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class VoidAuthorizationResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public VoidAuthorizationResponse() {
    }
    
    public VoidAuthorizationResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmAuthorization", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ConfirmAuthorizationRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ConfirmAuthorizationRequest() {
    }
    
    public ConfirmAuthorizationRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmAuthorizationResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ConfirmAuthorizationResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ConfirmAuthorizationResponse() {
    }
    
    public ConfirmAuthorizationResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddAmount", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddAmountRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddAmountRequest() {
    }
    
    public AddAmountRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddAmountResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddAmountResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddAmountResponse() {
    }
    
    public AddAmountResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddAmountEx", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddAmountExRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddAmountExRequest() {
    }
    
    public AddAmountExRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddAmountExResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddAmountExResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddAmountExResponse() {
    }
    
    public AddAmountExResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddFreeAmount", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddFreeAmountRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddFreeAmountRequest() {
    }
    
    public AddFreeAmountRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddFreeAmountResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddFreeAmountResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddFreeAmountResponse() {
    }
    
    public AddFreeAmountResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddRedeemCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddRedeemCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddRedeemCardRequest() {
    }
    
    public AddRedeemCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddRedeemCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddRedeemCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddRedeemCardResponse() {
    }
    
    public AddRedeemCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddBonus", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddBonusRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddBonusRequest() {
    }
    
    public AddBonusRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AddBonusResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AddBonusResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AddBonusResponse() {
    }
    
    public AddBonusResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ReturnAmount", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ReturnAmountRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ReturnAmountRequest() {
    }
    
    public ReturnAmountRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ReturnAmountResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ReturnAmountResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ReturnAmountResponse() {
    }
    
    public ReturnAmountResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RecallBonus", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RecallBonusRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RecallBonusRequest() {
    }
    
    public RecallBonusRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RecallBonusResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RecallBonusResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RecallBonusResponse() {
    }
    
    public RecallBonusResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ReturnDepositAmount", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ReturnDepositAmountRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ReturnDepositAmountRequest() {
    }
    
    public ReturnDepositAmountRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ReturnDepositAmountResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ReturnDepositAmountResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ReturnDepositAmountResponse() {
    }
    
    public ReturnDepositAmountResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AdjustBalance", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AdjustBalanceRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AdjustBalanceRequest() {
    }
    
    public AdjustBalanceRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="AdjustBalanceResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class AdjustBalanceResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public AdjustBalanceResponse() {
    }
    
    public AdjustBalanceResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="VoidTransaction", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class VoidTransactionRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public VoidTransactionRequest() {
    }
    
    public VoidTransactionRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="VoidTransactionResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class VoidTransactionResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public VoidTransactionResponse() {
    }
    
    public VoidTransactionResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ReplaceCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ReplaceCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ReplaceCardRequest() {
    }
    
    public ReplaceCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ReplaceCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ReplaceCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ReplaceCardResponse() {
    }
    
    public ReplaceCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ChangePIN", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ChangePINRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ChangePINRequest() {
    }
    
    public ChangePINRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="ChangePINResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class ChangePINResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public ChangePINResponse() {
    }
    
    public ChangePINResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetCardInfo", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetCardInfoRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public GetCardInfoRequest() {
    }
    
    public GetCardInfoRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetCardInfoResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetCardInfoResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public GetCardInfoResponse() {
    }
    
    public GetCardInfoResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomerInfoByCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetCustomerInfoByCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public GetCustomerInfoByCardRequest() {
    }
    
    public GetCustomerInfoByCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomerInfoByCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetCustomerInfoByCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public GetCustomerInfoByCardResponse() {
    }
    
    public GetCustomerInfoByCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="CancelCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class CancelCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public CancelCardRequest() {
    }
    
    public CancelCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="CancelCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class CancelCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public CancelCardResponse() {
    }
    
    public CancelCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="StopCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class StopCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public StopCardRequest() {
    }
    
    public StopCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="StopCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class StopCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public StopCardResponse() {
    }
    
    public StopCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RestoreCard", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RestoreCardRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RestoreCardRequest() {
    }
    
    public RestoreCardRequest(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="RestoreCardResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class RestoreCardResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public TranObject obj;
    
    public RestoreCardResponse() {
    }
    
    public RestoreCardResponse(TranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetTransReport", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetTransReportRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public ReportTranObject obj;
    
    public GetTransReportRequest() {
    }
    
    public GetTransReportRequest(ReportTranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetTransReportResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetTransReportResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public string GetTransReportResult;
    
    public GetTransReportResponse() {
    }
    
    public GetTransReportResponse(string GetTransReportResult) {
        this.GetTransReportResult = GetTransReportResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetTranHistoryReport", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetTranHistoryReportRequest {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public ReportTranObject obj;
    
    public GetTranHistoryReportRequest() {
    }
    
    public GetTranHistoryReportRequest(ReportTranObject obj) {
        this.obj = obj;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName="GetTranHistoryReportResponse", WrapperNamespace="http://plustech/giftcardservice", IsWrapped=true)]
public class GetTranHistoryReportResponse {
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://plustech/giftcardservice", Order=0)]
    public string GetTranHistoryReportResult;
    
    public GetTranHistoryReportResponse() {
    }
    
    public GetTranHistoryReportResponse(string GetTranHistoryReportResult) {
        this.GetTranHistoryReportResult = GetTranHistoryReportResult;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://plustech/giftcardservice")]
public partial class TranObject {
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://plustech/giftcardservice")]
public partial class ReportTranObject {
}

#pragma warning restore 1591
