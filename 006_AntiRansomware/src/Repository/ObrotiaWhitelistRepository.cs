/*
 * Downloads a JSON whitelist from a fixed address and deserializes it into a WhiteList.
 */
using AntiRansomware.Model;
using AntiRansomware.Provider;
using AbDefault;
using Newtonsoft.Json;
using System;
using System.Net;

namespace AntiRansomware.Repository
{
  public static class ObrotiaWhitelistRepository
  {
    private const string _obrotiaWhitelistDownloadLink = "https://whitelist-host.example/AntiRansomwareWhitelist.json";

    public static WhiteList GetCurrentWhiteList()
    {
      try
      {
        using (var webclient = new WebClient())
        using (var reader = new System.IO.StringReader(webclient.DownloadString(_obrotiaWhitelistDownloadLink)))
          return (WhiteList)new JsonSerializer().Deserialize(reader, typeof(WhiteList));
      }
      catch (Exception e)
      {
        // Any download or parse failure is logged and returned as null, which the caller treats as
        // nothing to save.
        AbstractApplication.Log?.Error(e);
        return null;
      }
    }
  }
}
