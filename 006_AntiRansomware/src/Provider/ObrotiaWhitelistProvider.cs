/*
 * Runs a background loop that downloads the whitelist at start and then every eight hours, saves
 * it through the WhiteListProvider, and announces the result on the UI thread through the event
 * aggregator. Initialise captures the cancellation token and starts the loop. Dispose cancels it,
 * so the loop ends within one three-second sleep.
 */
using AntiRansomware.Events;
using AntiRansomware.Repository;
using Caliburn.Micro;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AntiRansomware.Provider
{
  public class ObrotiaWhitelistProvider : IDisposable
  {
    private readonly IEventAggregator _eventAggregator;
    private readonly WhiteListProvider _whiteListProvider;
    private CancellationTokenSource _cancellationSource;
    private CancellationToken _cancelRefresh;

    public ObrotiaWhitelistProvider(IEventAggregator eventAggregator,
                                      WhiteListProvider whiteListProvider)
    {
      _eventAggregator = eventAggregator;
      _whiteListProvider = whiteListProvider;
      _cancellationSource = new CancellationTokenSource();
    }

    public void Initialise()
    {
      // The loop polls this copied token, so it is set before the task starts.
      _cancelRefresh = _cancellationSource.Token;

      Task.Run(RefreshTimer);
    }

    public void Dispose()
    {
      _cancellationSource.Cancel();
    }

    private void RefreshTimer()
    {
      int waitSeconds = 3;
      // Starting at zero makes the first pass refresh at once.
      double refreshIntervalSeconds = 0;
      while (!_cancelRefresh.IsCancellationRequested)
      {
        if (refreshIntervalSeconds <= 0)
        {
          try
          {
            RefreshObrotiaWhitelist();
          }
          catch (Exception ex)
          {
            // A failed refresh is tried again at the next interval.
            AbDefault.AbstractApplication.Log?.Error("RefreshObrotiaWhitelist", ex);
          }
          // 28800 seconds, counted down by 3 per sleep, gives 9600 passes before the next refresh.
          refreshIntervalSeconds = TimeSpan.FromHours(8).TotalSeconds;
        }
        refreshIntervalSeconds -= waitSeconds;
        Thread.Sleep(TimeSpan.FromSeconds(waitSeconds));
      }
    }

    private void RefreshObrotiaWhitelist()
    {
      var currentVersion = _whiteListProvider.GetObbebexWhitelistVersion();
      var currentWhiteList = ObrotiaWhitelistRepository.GetCurrentWhiteList();
      if (currentWhiteList != null)
      {
        _whiteListProvider.SaveObbebexWhiteList(currentWhiteList);
        // True only when the downloaded version exceeds the stored one; WhiteListChangedEvent is
        // published either way.
        _eventAggregator.PublishOnUIThread(new ObrotiaWhitelistRefreshedEvent(currentWhiteList.Version, currentWhiteList.Version > currentVersion));
        _eventAggregator.PublishOnUIThread(new WhiteListChangedEvent());
      }
    }
  }
}
