/*
 * Event message pairing a read-only Version with a read-only WasRefreshed flag. These match the
 * two arguments that NotificationContainerWhitelist takes.
 */
using System;

namespace AntiRansomware.Events
{
    public class ObbebexWhitelistRefreshedEvent
    {
        public ObbebexWhitelistRefreshedEvent(Version version, bool wasRefreshed)
        {
            Version = version;
            WasRefreshed = wasRefreshed;
        }

        public Version Version { get; }

        public bool WasRefreshed { get; }
    }
}
