extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

using Brarovo.CashServer.Services;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    static partial class RemotePaymentStateExtensions
    {
        /// <summary>
        /// The static constructor fills the lookup table once, before the first use of any member
        /// of this class, so every conversion below sees the complete map.
        /// </summary>
        static RemotePaymentStateExtensions()
        {
            // The map is one to one: each server payment state goes to the plugin reason of the
            // same name. A state added to RemotePaymentState needs its own entry here, otherwise
            // converting it throws instead of falling back to a default.
            RemotePaymentStateToPaymentActionFailedExceptionReason = new Dictionary<RemotePaymentState, Exceptions.PaymentActionFailedExceptionReason>
            {
                { RemotePaymentState.RUNNING  , Exceptions.PaymentActionFailedExceptionReason.RUNNING  },
                { RemotePaymentState.SUCCESS  , Exceptions.PaymentActionFailedExceptionReason.SUCCESS  },
                { RemotePaymentState.ERROR    , Exceptions.PaymentActionFailedExceptionReason.ERROR    },
                { RemotePaymentState.CANCELED , Exceptions.PaymentActionFailedExceptionReason.CANCELED },

                { RemotePaymentState.REROUTED    , Exceptions.PaymentActionFailedExceptionReason.REROUTED    },
                { RemotePaymentState.HAND_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.HAND_SUCCESS},
                { RemotePaymentState.EXPIRED     , Exceptions.PaymentActionFailedExceptionReason.EXPIRED     },
                { RemotePaymentState.ROLLBACK    , Exceptions.PaymentActionFailedExceptionReason.ROLLBACK    },

                { RemotePaymentState.EMV_RUNNING, Exceptions.PaymentActionFailedExceptionReason.EMV_RUNNING},
                { RemotePaymentState.EMV_ERROR  , Exceptions.PaymentActionFailedExceptionReason.EMV_ERROR  },

                { RemotePaymentState.CONFIRM_SALE_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.CONFIRM_SALE_SUCCESS},
                { RemotePaymentState.CONFIRM_SALE_ERROR  , Exceptions.PaymentActionFailedExceptionReason.CONFIRM_SALE_ERROR  },
                { RemotePaymentState.VOID_SALE_SUCCESS   , Exceptions.PaymentActionFailedExceptionReason.VOID_SALE_SUCCESS   },
                { RemotePaymentState.VOID_SALE_ERROR     , Exceptions.PaymentActionFailedExceptionReason.VOID_SALE_ERROR     },

                { RemotePaymentState.MODEM_INIT, Exceptions.PaymentActionFailedExceptionReason.MODEM_INIT},

                { RemotePaymentState.CLIENT_SERVER_NEGOTIATION, Exceptions.PaymentActionFailedExceptionReason.CLIENT_SERVER_NEGOTIATION},

                { RemotePaymentState.WALLET_SALE_STARTED      , Exceptions.PaymentActionFailedExceptionReason.WALLET_SALE_STARTED      },
                { RemotePaymentState.WALLET_SALE_SUCCESS      , Exceptions.PaymentActionFailedExceptionReason.WALLET_SALE_SUCCESS      },
                { RemotePaymentState.WALLET_SALE_CREDIT_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_SALE_CREDIT_STARTED},
                { RemotePaymentState.WALLET_SALE_CREDIT_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_SALE_CREDIT_SUCCESS},
                { RemotePaymentState.WALLET_VOID_SALE_STARTED , Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_SALE_STARTED },
                { RemotePaymentState.WALLET_VOID_SALE_SUCCESS , Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_SALE_SUCCESS },
                { RemotePaymentState.WALLET_HOLD_STARTED      , Exceptions.PaymentActionFailedExceptionReason.WALLET_HOLD_STARTED      },
                { RemotePaymentState.WALLET_HOLD_SUCCESS      , Exceptions.PaymentActionFailedExceptionReason.WALLET_HOLD_SUCCESS      },
                { RemotePaymentState.WALLET_CLOSE_HOLD_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_CLOSE_HOLD_STARTED},
                { RemotePaymentState.WALLET_CLOSE_HOLD_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_CLOSE_HOLD_SUCCESS},
                { RemotePaymentState.WALLET_REFUND_STARTED    , Exceptions.PaymentActionFailedExceptionReason.WALLET_REFUND_STARTED    },
                { RemotePaymentState.WALLET_REFUND_SUCCESS    , Exceptions.PaymentActionFailedExceptionReason.WALLET_REFUND_SUCCESS    },
                { RemotePaymentState.WALLET_VOID_REFUND_STARTED,  Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_REFUND_STARTED},
                { RemotePaymentState.WALLET_VOID_REFUND_SUCCESS,  Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_REFUND_SUCCESS},
                { RemotePaymentState.WALLET_CONFIRM_SALE_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_CONFIRM_SALE_STARTED},
                { RemotePaymentState.WALLET_CONFIRM_SALE_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_CONFIRM_SALE_SUCCESS},

                { RemotePaymentState.WALLET_PINPAD_SHOW, Exceptions.PaymentActionFailedExceptionReason.WALLET_PINPAD_SHOW},
                { RemotePaymentState.WALLET_ERROR      , Exceptions.PaymentActionFailedExceptionReason.WALLET_ERROR      },

                { RemotePaymentState.WALLET_CANCEL_MODE_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_CANCEL_MODE_STARTED},
                { RemotePaymentState.WALLET_CANCEL_MODE_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_CANCEL_MODE_SUCCESS},

                { RemotePaymentState.WALLET_BALANCE_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_BALANCE_STARTED},
                { RemotePaymentState.WALLET_BALANCE_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_BALANCE_SUCCESS},

                { RemotePaymentState.WALLET_NFC_CARD_ADD_STARTED  , Exceptions.PaymentActionFailedExceptionReason.WALLET_NFC_CARD_ADD_STARTED  },
                { RemotePaymentState.WALLET_NFC_CARD_ADD_SUCCESS  , Exceptions.PaymentActionFailedExceptionReason.WALLET_NFC_CARD_ADD_SUCCESS  },
                { RemotePaymentState.WALLET_NFC_CARD_REMOVE_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_NFC_CARD_REMOVE_STARTED},
                { RemotePaymentState.WALLET_NFC_CARD_REMOVE_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_NFC_CARD_REMOVE_SUCCESS},
                { RemotePaymentState.WALLET_CHANGE_PASSWORD_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_CHANGE_PASSWORD_STARTED },
                { RemotePaymentState.WALLET_CHANGE_PASSWORD_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_CHANGE_PASSWORD_SUCCESS },

                { RemotePaymentState.WALLET_APPROVED, Exceptions.PaymentActionFailedExceptionReason.WALLET_APPROVED},
                { RemotePaymentState.WALLET_DECLINED, Exceptions.PaymentActionFailedExceptionReason.WALLET_DECLINED},
                { RemotePaymentState.WALLET_DEPOSIT_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_STARTED},
                { RemotePaymentState.WALLET_DEPOSIT_CONFIRM_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_CONFIRM_STARTED},
                { RemotePaymentState.WALLET_DEPOSIT_CANCEL_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_CANCEL_STARTED},
                { RemotePaymentState.WALLET_DEPOSIT_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_SUCCESS},
                { RemotePaymentState.WALLET_DEPOSIT_CONFIRM_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_CONFIRM_SUCCESS},
                { RemotePaymentState.WALLET_DEPOSIT_CANCEL_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_CANCEL_SUCCESS},

                { RemotePaymentState.WALLET_WITHDRAW_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_WITHDRAW_STARTED},
                { RemotePaymentState.WALLET_WITHDRAW_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_WITHDRAW_SUCCESS},
                { RemotePaymentState.WALLET_VOID_HOLD_STARTED, Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_HOLD_STARTED},
                { RemotePaymentState.WALLET_VOID_HOLD_SUCCESS, Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_HOLD_SUCCESS},
                { RemotePaymentState.WALLET_CANCELED, Exceptions.PaymentActionFailedExceptionReason.WALLET_CANCELED},
                { RemotePaymentState.WALLET_TIMEOUT, Exceptions.PaymentActionFailedExceptionReason.WALLET_TIMEOUT},
            };
        }

        /// <summary>
        /// Converts a payment state reported by the cash server into the reason carried by a
        /// payment failure exception for plugins. Success and progress states such as SUCCESS or
        /// WALLET_HOLD_STARTED are mapped too, so a caller can report whatever state the remote
        /// payment was in when the action failed.
        /// </summary>
        public static Exceptions.PaymentActionFailedExceptionReason ToPaymentActionFailedExceptionReason(this RemotePaymentState state)
        {
            // The dictionary indexer throws KeyNotFoundException for a state with no entry,
            // including any integer cast to the enum that is not a named value.
            return RemotePaymentStateToPaymentActionFailedExceptionReason[state];
        }
    }
}
