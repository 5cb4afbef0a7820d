/*
 * Keeps the downloaded whitelist current in the background. Initialise starts a task that
 * downloads at once and then every eight hours. A successful result is saved through
 * WhiteListProvider and announced on the UI thread with two events. Dispose cancels the loop.
 * Initialise must run first for the loop to exist, and the loop notices cancellation only after
 * its current three-second sleep ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AbDefault;
using AntiRansomware.Events;
using AntiRansomware.Repository;
using Caliburn.Micro;

namespace AntiRansomware.Provider
{
    public class ObbebexWhitelistProvider : IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly WhiteListProvider _whiteListProvider;
        private CancellationTokenSource _cancellationSource;
        private CancellationToken _cancelRefresh;


        public ObbebexWhitelistProvider(IEventAggregator eventAggregator, WhiteListProvider whiteListProvider)
        {
            _eventAggregator = eventAggregator;
            _whiteListProvider = whiteListProvider;
            _cancellationSource = new CancellationTokenSource();
        }

        public void Initialise()
        {

            _cancelRefresh = _cancellationSource.Token;
            Task.Run(RefreshTimer);
            
        }

        public void Dispose()
        {
            _cancellationSource.Cancel();
        }
        /// <summary>
        /// timeToCheck starts at 0, so the first pass downloads at once. It is then set to 28800
        /// seconds and lowered by 3 on every pass, which gives 9600 sleeps of three seconds before
        /// the next download.
        /// </summary>
        private void RefreshTimer()
        {
            int checkInterval = 3; // Sekunden
            double timeToCheck = 0;
            
            while (_cancelRefresh.IsCancellationRequested == false)
            {
                if (timeToCheck <= 0)
                {
                    try
                    {
                        RefreshObbebexWhitelist();
                    }
                    catch (Exception ex)
                    {
                        // A failed refresh is tried again at the next interval.
                        AbstractApplication.Log?.Error("RefreshObbebexWhitelist", ex);
                    }
                    timeToCheck = TimeSpan.FromHours(8).TotalSeconds;
                }
                timeToCheck -= checkInterval;
                Thread.Sleep(TimeSpan.FromSeconds(checkInterval));
            }
        }
        /// <summary>
        /// The stored version is read before the new list is saved, so the flag compares against
        /// the previous download; on the first run the stored version is 0.0. A failed download
        /// returns null, and then nothing is saved or published.
        /// </summary>
        private void RefreshObbebexWhitelist()
        {
            var storedVersion = _whiteListProvider.GetObbebexWhitelistVersion();
            var newWhitelist = ObbebexWhitelistRepository.GetCurrentWhiteList();
            if (newWhitelist != null)
            {
                _whiteListProvider.SaveObbebexWhiteList(newWhitelist);
                _eventAggregator.PublishOnUIThread(new ObbebexWhitelistRefreshedEvent(newWhitelist.Version, newWhitelist.Version > storedVersion));
                _eventAggregator.PublishOnUIThread(new WhiteListChangedEvent());
            }
        }


    }
}
