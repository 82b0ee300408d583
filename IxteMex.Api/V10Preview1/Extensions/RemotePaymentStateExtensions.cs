/*
 * Translates a cash server remote payment state into the reason code that the V10Preview1 API
 * attaches to a failed payment action. A static dictionary holds the whole table, and the static
 * constructor fills it once before the class is first used. The single extension method only looks
 * a state up in that table. Nothing is computed or defaulted, so a state has to be present in the
 * table to convert.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

using Brarovo.CashServer.Services;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    static partial class RemotePaymentStateExtensions
    {
        /// <summary>
        /// Keyed by the server state enum and valued by the API reason. It is assigned only in the
        /// static constructor, and no code here adds to it or removes from it afterwards, so every
        /// lookup sees the same fixed table.
        /// </summary>
        private static readonly Dictionary<RemotePaymentState, Exceptions.PaymentActionFailedExceptionReason> RemotePaymentStateToPaymentActionFailedExceptionReason;

        /// <summary>
        /// The runtime runs this once, before the first use of the class. The table covers the
        /// numbers 1 through 58, each exactly once. Entry 20 is listed last, after 58, and maps to
        /// WALLET_TIMEOUT, so scanning the list in order can make it look missing. Entries go
        /// through the collection initializer's Add, so a repeated key would throw here. That
        /// failure would surface as TypeInitializationException on this and every later use of the
        /// class. Numbers outside 1 to 58, such as 0 or 59, have no entry.
        /// </summary>
        static RemotePaymentStateExtensions()
        {
            // The server's RemotePaymentState holds none of these names: its states are keyed by
            // number, as V10's built converter keys them. A state with no entry here makes the
            // conversion throw instead of falling back to a default.
            RemotePaymentStateToPaymentActionFailedExceptionReason = new Dictionary<RemotePaymentState, Exceptions.PaymentActionFailedExceptionReason>
            {
                { (RemotePaymentState)1  , Exceptions.PaymentActionFailedExceptionReason.RUNNING  },
                { (RemotePaymentState)2  , Exceptions.PaymentActionFailedExceptionReason.SUCCESS  },
                { (RemotePaymentState)3    , Exceptions.PaymentActionFailedExceptionReason.ERROR    },
                { (RemotePaymentState)4 , Exceptions.PaymentActionFailedExceptionReason.CANCELED },

                { (RemotePaymentState)5    , Exceptions.PaymentActionFailedExceptionReason.REROUTED    },
                { (RemotePaymentState)6, Exceptions.PaymentActionFailedExceptionReason.HAND_SUCCESS},
                { (RemotePaymentState)7     , Exceptions.PaymentActionFailedExceptionReason.EXPIRED     },
                { (RemotePaymentState)8    , Exceptions.PaymentActionFailedExceptionReason.ROLLBACK    },

                { (RemotePaymentState)9, Exceptions.PaymentActionFailedExceptionReason.EMV_RUNNING},
                { (RemotePaymentState)10  , Exceptions.PaymentActionFailedExceptionReason.EMV_ERROR  },

                { (RemotePaymentState)11, Exceptions.PaymentActionFailedExceptionReason.CONFIRM_SALE_SUCCESS},
                { (RemotePaymentState)12  , Exceptions.PaymentActionFailedExceptionReason.CONFIRM_SALE_ERROR  },
                { (RemotePaymentState)13   , Exceptions.PaymentActionFailedExceptionReason.VOID_SALE_SUCCESS   },
                { (RemotePaymentState)14     , Exceptions.PaymentActionFailedExceptionReason.VOID_SALE_ERROR     },

                { (RemotePaymentState)15, Exceptions.PaymentActionFailedExceptionReason.MODEM_INIT},

                { (RemotePaymentState)16, Exceptions.PaymentActionFailedExceptionReason.CLIENT_SERVER_NEGOTIATION},

                { (RemotePaymentState)17      , Exceptions.PaymentActionFailedExceptionReason.WALLET_SALE_STARTED      },
                { (RemotePaymentState)18      , Exceptions.PaymentActionFailedExceptionReason.WALLET_SALE_SUCCESS      },
                { (RemotePaymentState)19, Exceptions.PaymentActionFailedExceptionReason.WALLET_SALE_CREDIT_STARTED},
                { (RemotePaymentState)21, Exceptions.PaymentActionFailedExceptionReason.WALLET_SALE_CREDIT_SUCCESS},
                { (RemotePaymentState)22 , Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_SALE_STARTED },
                { (RemotePaymentState)23 , Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_SALE_SUCCESS },
                { (RemotePaymentState)24      , Exceptions.PaymentActionFailedExceptionReason.WALLET_HOLD_STARTED      },
                { (RemotePaymentState)25      , Exceptions.PaymentActionFailedExceptionReason.WALLET_HOLD_SUCCESS      },
                { (RemotePaymentState)26, Exceptions.PaymentActionFailedExceptionReason.WALLET_CLOSE_HOLD_STARTED},
                { (RemotePaymentState)27, Exceptions.PaymentActionFailedExceptionReason.WALLET_CLOSE_HOLD_SUCCESS},
                { (RemotePaymentState)28    , Exceptions.PaymentActionFailedExceptionReason.WALLET_REFUND_STARTED    },
                { (RemotePaymentState)29    , Exceptions.PaymentActionFailedExceptionReason.WALLET_REFUND_SUCCESS    },
                { (RemotePaymentState)30,  Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_REFUND_STARTED},
                { (RemotePaymentState)31,  Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_REFUND_SUCCESS},
                { (RemotePaymentState)32, Exceptions.PaymentActionFailedExceptionReason.WALLET_CONFIRM_SALE_STARTED},
                { (RemotePaymentState)33, Exceptions.PaymentActionFailedExceptionReason.WALLET_CONFIRM_SALE_SUCCESS},

                { (RemotePaymentState)34, Exceptions.PaymentActionFailedExceptionReason.WALLET_PINPAD_SHOW},
                { (RemotePaymentState)35      , Exceptions.PaymentActionFailedExceptionReason.WALLET_ERROR      },

                { (RemotePaymentState)36, Exceptions.PaymentActionFailedExceptionReason.WALLET_CANCEL_MODE_STARTED},
                { (RemotePaymentState)37, Exceptions.PaymentActionFailedExceptionReason.WALLET_CANCEL_MODE_SUCCESS},

                { (RemotePaymentState)38, Exceptions.PaymentActionFailedExceptionReason.WALLET_BALANCE_STARTED},
                { (RemotePaymentState)39, Exceptions.PaymentActionFailedExceptionReason.WALLET_BALANCE_SUCCESS},

                { (RemotePaymentState)40  , Exceptions.PaymentActionFailedExceptionReason.WALLET_NFC_CARD_ADD_STARTED  },
                { (RemotePaymentState)41  , Exceptions.PaymentActionFailedExceptionReason.WALLET_NFC_CARD_ADD_SUCCESS  },
                { (RemotePaymentState)42, Exceptions.PaymentActionFailedExceptionReason.WALLET_NFC_CARD_REMOVE_STARTED},
                { (RemotePaymentState)43, Exceptions.PaymentActionFailedExceptionReason.WALLET_NFC_CARD_REMOVE_SUCCESS},
                { (RemotePaymentState)44, Exceptions.PaymentActionFailedExceptionReason.WALLET_CHANGE_PASSWORD_STARTED },
                { (RemotePaymentState)45, Exceptions.PaymentActionFailedExceptionReason.WALLET_CHANGE_PASSWORD_SUCCESS },

                { (RemotePaymentState)46, Exceptions.PaymentActionFailedExceptionReason.WALLET_APPROVED},
                { (RemotePaymentState)47, Exceptions.PaymentActionFailedExceptionReason.WALLET_DECLINED},
                { (RemotePaymentState)48, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_STARTED},
                { (RemotePaymentState)49, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_CONFIRM_STARTED},
                { (RemotePaymentState)50, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_CANCEL_STARTED},
                { (RemotePaymentState)51, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_SUCCESS},
                { (RemotePaymentState)52, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_CONFIRM_SUCCESS},
                { (RemotePaymentState)53, Exceptions.PaymentActionFailedExceptionReason.WALLET_DEPOSIT_CANCEL_SUCCESS},

                { (RemotePaymentState)54, Exceptions.PaymentActionFailedExceptionReason.WALLET_WITHDRAW_STARTED},
                { (RemotePaymentState)55, Exceptions.PaymentActionFailedExceptionReason.WALLET_WITHDRAW_SUCCESS},
                { (RemotePaymentState)56, Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_HOLD_STARTED},
                { (RemotePaymentState)57, Exceptions.PaymentActionFailedExceptionReason.WALLET_VOID_HOLD_SUCCESS},
                { (RemotePaymentState)58, Exceptions.PaymentActionFailedExceptionReason.WALLET_CANCELED},
                { (RemotePaymentState)20, Exceptions.PaymentActionFailedExceptionReason.WALLET_TIMEOUT},
            };
        }

        /// <summary>
        /// Extension on the server state that converts it through the fixed table, with no fallback
        /// and no reverse direction. For example, a state with the number 7 returns EXPIRED, and 20
        /// returns WALLET_TIMEOUT. There is no reverse table, so this class cannot turn an API
        /// reason back into a server state.
        /// </summary>
        public static Exceptions.PaymentActionFailedExceptionReason ToPaymentActionFailedExceptionReason(this RemotePaymentState state)
        {
            // The indexer hashes the enum value, so a lookup costs the same however long the table
            // grows. A state without an entry, such as one cast from 0 or 59, throws
            // KeyNotFoundException. Callers that may receive such a state have to catch that
            // exception or check the state first, because nothing here substitutes a reason.
            return RemotePaymentStateToPaymentActionFailedExceptionReason[state];
        }
    }
}
