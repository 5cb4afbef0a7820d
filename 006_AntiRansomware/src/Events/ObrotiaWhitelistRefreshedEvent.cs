/*
 * Immutable message carrying a whitelist version and whether it is newer than the stored one.
 */
using System;

namespace AntiRansomware.Events
{
  public class ObrotiaWhitelistRefreshedEvent
  {
    public ObrotiaWhitelistRefreshedEvent(Version version,
                                            bool wasRefreshed)
    {
      Version = version;
      WasRefreshed = wasRefreshed;
    }

    public Version Version { get; }

    public bool WasRefreshed { get; }
  }
}
