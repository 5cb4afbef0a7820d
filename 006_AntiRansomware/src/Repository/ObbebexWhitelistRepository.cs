/*
 * Downloads the whitelist JSON from a fixed web address with WebClient and deserializes it into a
 * WhiteList. Any failure, whether from the network or from parsing, is logged when a logger exists
 * and turns into a null result, which the caller treats as no update.
 */
using System;
using System.IO;
using System.Net;
using AbDefault;
using AntiRansomware.Model;
using Newtonsoft.Json;

namespace AntiRansomware.Repository
{
    public static class ObbebexWhitelistRepository
    {
        private const string ObbebexWhitelistDownloadLink = "https://whitelist.example/AntiRansomwareWhitelist.json";

        public static WhiteList GetCurrentWhiteList()
        {
            try
            {
                string json;
                using (WebClient webClient = new WebClient())
                {
                    json = webClient.DownloadString(ObbebexWhitelistDownloadLink);
                }
                using (var reader = new StringReader(json))
                {
                    return (WhiteList)new JsonSerializer().Deserialize(reader, typeof(WhiteList));
                }
            }
            catch (Exception e)
            {
                AbstractApplication.Log?.Error(e);
            }
            return null;
        }
    }
}
