/*
 * Turns two aggregator events into calls on WindowsRuntimeModeProxy. The safe-mode event passes
 * the launcher path together with the application's Info logger, and the normal-mode event
 * reverses the changes. Both take effect only after Initialise has subscribed the service.
 */
using AntiRansomware.Events;
using AntiRansomware.Shared.WindowsRuntimeModelHelper;
using AbCommons.Helper;
using System;
using Caliburn.Micro;

namespace AntiRansomware.Service
{
    public partial class WindowsRuntimeModeService : IDisposable, IHandle<SwitchToWindowsRuntimeNormalModeEvent>, IHandle<SwitchToWindowsRuntimeSafeModeEvent>
    {
        private readonly IEventAggregator _eventAggregator;
        
        public WindowsRuntimeModeService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        internal void Initialise()
        {
            _eventAggregator.Subscribe(this);
        }
        
        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void Handle(SwitchToWindowsRuntimeSafeModeEvent message)
        {
            // The logger is passed as the Log.Info method group, so the proxy writes its messages
            // to the application's info log.
            WindowsRuntimeModeProxy.ShutdownToSafemode(ApplicationPathHelper.GetAbLauncherPath(AbDefault.AbstractApplication.AppInformation, true), AbDefault.AbstractApplication.Log.Info);
        }

        public void Handle(SwitchToWindowsRuntimeNormalModeEvent message)
        {
            // Back to normal mode: safe-mode boot and startup entry reverted, then a reboot.
            WindowsRuntimeModeProxy.ReverseAllChangesToDefault(AbDefault.AbstractApplication.Log.Info, true);
        }
    }
}
