/*
 * Handles file-change events from the watched folders. It records the changed path and asks
 * EventLogProxy.Read for the process path that the Security log links to that file. If no
 * whitelist entry has that path, the process is stored as suspicious, a pause event and an alarm
 * event are published on the UI thread, and a mail request may be sent. An abort-alarm event is
 * answered with a continue-watch event. Events arrive only after Initialise has subscribed the
 * instance, and Dispose unsubscribes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AbCommons.Helper;
using AbCommons.Models;
using AntiRansomware.Events;
using AntiRansomware.Model;
using Caliburn.Micro;

namespace AntiRansomware.Service
{
    public class AlarmService : IHandle<FileChangedEvent>, IHandle<AbortAlarmEvent>, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly WhiteListService _whiteListService;

        public AlarmService(IEventAggregator eventAggregator, WhiteListService whiteListService)
        {
            _eventAggregator = eventAggregator;
            _whiteListService = whiteListService;
        }

        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// When the event comes from FileSystemWatcherProxy, it is published on the UI thread, so
        /// the Security log scan inside EventLogProxy.Read blocks that thread until it returns;
        /// only the mail request below is awaited.
        /// </summary>
        public async void Handle(FileChangedEvent message)
        {
            App.Settings.LastChangedFile = message.FullPath;

            // Read returns an empty string when no log entry matches; that empty value is compared
            // against the whitelist like any other path.
            var processName = EventLogProxy.Read(message.FullPath);

            // All returns true for an empty whitelist, so with no whitelisted processes every
            // change raises the alarm.
            if (_whiteListService.GetAllWhitelistProcesses().All(w => w.ExecutableFullPath != processName))
            {
                App.Settings.SuspiciousProcess = processName;

                // Both events are queued on the UI thread in this order, pause first; the alarm
                // carries process data built from the same path that was stored as
                // SuspiciousProcess.
                _eventAggregator.PublishOnUIThread(new PauseUntilRestartEvent(true));
                _eventAggregator.PublishOnUIThread(new ShowAlarmEvent(ProcessDataFactory.Create(processName)));

                if (App.Settings.SendEmailOnAttack)
                {
                    // The mail goes out once protection is paused and the alarm is shown; the
                    // request can take up to the 15 second timeout.
                    await SendEmail(App.Settings.AleartMail, AbDefault.AbstractApplication.AppInformation, AbDefault.AbstractApplication.Language.SelectedLanguage.CultureInfo, 0, Application.Current.Resources["AntiRansomware.AlarmService.MailText"].ToString());
                }
            }

            // Runs after the awaited mail request, so LastChangedFile and SuspiciousProcess are
            // persisted only once that request finishes or fails; an exception earlier in the
            // handler skips the save.
            App.Settings.Save();
        }

        /// <summary>
        /// Only republishes the message as a ContinueWatchEvent; resuming the watch is left to
        /// whoever handles that event.
        /// </summary>
        public void Handle(AbortAlarmEvent message)
        {
            _eventAggregator.PublishOnUIThread(new ContinueWatchEvent());
        }

        /// <summary>
        /// Returns true only when the request completes without throwing. A blank address returns
        /// false before any request is built. A code of 0 and null or blank text are left out of
        /// the query. Request failures are logged at debug level and turned into false.
        /// </summary>
        private static async Task<bool> SendEmail(string email, AppInformation appInformation, CultureInfo cultureInfo, int code = 0, string text = null)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                AbDefault.AbstractApplication.Log?.Info("Skip sending email as no email address has been provided");
                return false;
            }

            var parameter = new Dictionary<string, string>
            {
                { "method", "callProductAPIFunction"},
                { "apimethod", "informCustomer"},
                { "email", email}
            };

            if (code != 0)
            {
                parameter.Add("code", code.ToString());
            }

            if (!string.IsNullOrWhiteSpace(text))
            {
                parameter.Add("text", text);
            }

            // This call sits outside the try below, so its ArgumentException for missing app
            // information reaches the caller instead of becoming false.
            AddStandardParameter(ref parameter, appInformation, cultureInfo);

            try
            {
                // Timeout of 15000 ms; the response is not inspected, so any completed request
                // counts as sent.
                await InternetHelper.GetRequest("https://key.vendor.example/index.php", parameter, 15000);
                return true;
            }
            catch (Exception ex)
            {
                AbDefault.AbstractApplication.Log?.Debug("InformCustomerApi: SendEmail - " + ex);
                return false;
            }
        }

        /// <summary>
        /// Throws ArgumentException when appInformation is null or its AppId is 0. appId and the
        /// four feature flags are always added. version, promoTag, buildNumber, buildId and appName
        /// are added only when not blank, and lang only when a culture is given. Dictionary.Add
        /// throws on a duplicate key, so the caller must not pre-fill any of these keys.
        /// </summary>
        private static void AddStandardParameter(ref Dictionary<string, string> dictionary, AppInformation appInformation, CultureInfo cultureInfo)
        {
            if (appInformation == null)
            {
                throw new ArgumentException("parameter: AppInformation not valid");
            }

            if (appInformation.AppId == 0)
            {
                throw new ArgumentException("parameter: AppInformation.AppId not valid");
            }

            dictionary.Add("appId", appInformation.AppId.ToString());
            var version = appInformation.Version.ToString(CultureInfo.InvariantCulture);
            if (!string.IsNullOrWhiteSpace(version))
            {
                dictionary.Add("version", version);
            }

            if (!string.IsNullOrWhiteSpace(appInformation.PromoTag))
            {
                dictionary.Add("promoTag", appInformation.PromoTag);
            }

            if (!string.IsNullOrWhiteSpace(appInformation.BuildNumber))
            {
                dictionary.Add("buildNumber", appInformation.BuildNumber);
            }

            if (!string.IsNullOrWhiteSpace(appInformation.BuildId))
            {
                dictionary.Add("buildId", appInformation.BuildId);
            }

            if (!string.IsNullOrWhiteSpace(appInformation.AppName))
            {
                dictionary.Add("appName", appInformation.AppName);
            }

            dictionary.Add("feat_adv", appInformation.Features.Advertisements.ToString());
            dictionary.Add("feat_exp", appInformation.Features.Expires.ToString());
            dictionary.Add("feat_reg", appInformation.Features.LiteRegistration.ToString());
            dictionary.Add("feat_tip", appInformation.Features.TipScreen.ToString());

            if (cultureInfo != null)
            {
                // Name is the culture tag, for example "de-DE"; the invariant culture has an empty
                // name and is still added.
                dictionary.Add("lang", cultureInfo.Name);
            }
        }
    }
}
