/*
 * Exposes braratroCard settings from a serializable config that LazyObject loads through
 * SerializableConfig.Load, and turns the raw values into timeouts, intervals and an address. For
 * each seconds-based setting, a value of zero or less falls back to a fixed default in the getter.
 * The instant-operation timeout is instead stored as text and parsed, with its fallback held on
 * SerializableConfig. Every getter reads serializableConfig.Value again, so the conversion runs on
 * each access.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.BraratroCard51
{
    /// <summary>
    /// РњРѕРґСѓР»СЊ РєРѕРЅС„РёРіСѓСЂР°С†РёРё braratroCard.
    /// </summary>
    public sealed class BraratroCard51Config : IBraratroCard51Config
    {
        /// <summary>
        /// РЎРµСЂРёР°Р»РёР·СѓРµРјС‹Р№ РєРѕРЅС„РёРі.
        /// </summary>
        private readonly LazyObject<SerializableConfig> serializableConfig =
            new LazyObject<SerializableConfig>(SerializableConfig.Load);

        /// <summary>
        /// РљРѕРЅСЃС‚СЂСѓРєС‚РѕСЂ.
        /// </summary>
        public BraratroCard51Config()
        {
        }

        /// <summary>
        /// РўР°Р№РјР°СѓС‚ РѕРїРµСЂР°С†РёРё.
        /// </summary>
        public TimeSpan OperationTimeout
        {
            get
            {
                var timeout = serializableConfig.Value.OperationTimeoutInSeconds;
                // For example, 0 or -5 in the config gives 15 seconds, while 20 gives 20 seconds.
                return timeout > 0
                    ? TimeSpan.FromSeconds(timeout)
                    : TimeSpan.FromSeconds(15);
            }
        }

        public TimeSpan SendGuestVerificationCodeTimeout
        {
            get
            {
                var timeout = serializableConfig.Value.SendGuestVerificationCodeTimeoutInSeconds;
                // Same rule as OperationTimeout, but with a 30-second default.
                return timeout > 0
                    ? TimeSpan.FromSeconds(timeout)
                    : TimeSpan.FromSeconds(30);
            }
        }

        public TimeSpan InstantOperationTimeout
        {
            get
            {
                // TimeSpan.TryParse reads text such as "00:00:05" as five seconds; a null,
                // unparseable, zero or negative value uses
                // SerializableConfig.DefaultInstantOperationTimeout instead.
                return TimeSpan.TryParse(serializableConfig.Value.InstantOperationTimeout, out var time) && time > TimeSpan.Zero
                    ? time
                    : SerializableConfig.DefaultInstantOperationTimeout;
            }
        }

        /// <summary>
        /// РЎРєРѕР»СЊРєРѕ РІСЂРµРјРµРЅРё РїРѕРєР°Р·С‹РІР°С‚СЊ РѕС€РёР±РєСѓ РЅР° С‚РµСЂРјРёРЅР°Р»Рµ. null, РµСЃР»Рё РЅРµ С‚СЂРµР±СѓРµС‚СЃСЏ РїРѕРєР°Р·С‹РІР°С‚СЊ.
        /// </summary>
        public TimeSpan? ErrorMessageShowTime
        {
            get
            {
                var timeInSeconds = serializableConfig.Value.ErrorMessageShowTimeInSeconds;
                // With this getter, zero or less gives 30 seconds rather than null.
                return timeInSeconds > 0
                           ? TimeSpan.FromSeconds(timeInSeconds)
                           : TimeSpan.FromSeconds(30);//by default
            }
        }

        public TimeSpan PingTimerInterval
        {
            get
            {
                var interval = serializableConfig.Value.PingTimerIntervalInSeconds;
                // Zero or less falls back to a 15-second ping interval.
                return interval > 0
                           ? TimeSpan.FromSeconds(interval)
                           : TimeSpan.FromSeconds(15);//by default
            }
        }


        /// <summary>
        /// РђРґСЂРµСЃ СЃРµСЂРІРёСЃР° РџР”Рђ.
        /// </summary>
        public string PosServerAddress
        {
            // A missing address becomes an empty string, so callers receive a non-null value.
            get { return serializableConfig.Value.PosServerAddress ?? string.Empty; }
        }
    }
}
