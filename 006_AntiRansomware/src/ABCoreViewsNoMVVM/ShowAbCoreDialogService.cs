/*
 * Turns dialog-request events from the Caliburn.Micro event aggregator into dialogs. Warning and
 * info messages become OK-only message boxes with the matching image. The trial-limitation request
 * opens the trial screen window. The reset request shows a confirmation view, and an OK result is
 * published back as a factory-reset event. Nothing is handled until Initialise subscribes the
 * instance, and Dispose unsubscribes it.
 */
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbGui.Controls.Dialogs.AbMessageBox.Enums;
using AntiRansomware.ABCoreViewsNoMVVM;
using AntiRansomware.Events;
using Caliburn.Micro;
using System;
using System.Windows;
using System.Windows.Controls;
using AbDefault.View.Controls.TrialScreen;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    public class ShowAbCoreDialogService :  IDisposable,
        IHandle<ShowWarningDialogEvent>,
        IHandle<ShowResetDialogEvent>,
        IHandle<ShowTrailFunctionLimitationDialogEvent>,
        IHandle<ShowInfoDialogEvent>
    {
        private readonly IEventAggregator _eventAggregator;

        public ShowAbCoreDialogService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Subscribing is kept out of the constructor, so the aggregator delivers no events to this
        /// service until this call is made.
        /// </summary>
        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }


        public void Handle(ShowWarningDialogEvent message)
        {
            AbMessageBox.ShowDialog(message.Message, null, MessageBoxButton.OK, AbMessageBoxImage.Warning);
        }

        public void Handle(ShowInfoDialogEvent message)
        {
            AbMessageBox.ShowDialog(message.Message, null, MessageBoxButton.OK, AbMessageBoxImage.Information);
        }

        public void Handle(ShowTrailFunctionLimitationDialogEvent message)
        {
            var window = new TrialFunctionLimitationScreenWindow(App.TrialScreenParameter);
            window.ShowDialog();
        }

        public void Handle(ShowResetDialogEvent message)
        {
            var messageView = new ResetMessageView();

            var resultDialog = AbMessageBox.ShowDialog(messageView);

            if (resultDialog == MessageBoxResult.OK)
            {
                // The event carries the view's ResetToFactorySettingsComplete value, read after
                // the dialog has closed. Any result other than OK publishes nothing.
                _eventAggregator.PublishOnUIThread(new ResetToFactorySettingsEvent(messageView.ResetToFactorySettingsComplete));
            }
        }
    }
}
