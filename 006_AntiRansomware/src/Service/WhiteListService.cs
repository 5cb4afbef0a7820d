/*
 * Wraps WhiteListProvider and publishes WhiteListChangedEvent after each change, so listeners
 * reload the list. Initialise publishes the event once at the start. Entries are added when an
 * alarm is aborted with an identified process or when an executable path is requested. The Obbebex
 * list is restored on a factory reset.
 */
using AntiRansomware.Events;
using AntiRansomware.Model;
using AntiRansomware.Provider;
using Caliburn.Micro;
using System;
using System.Collections.Generic;

namespace AntiRansomware.Service
{
    public class WhiteListService : IHandle<AbortAlarmEvent>, IHandle<AddToWhitelistEvent>, IHandle<DeleteWhitelistEntryEvent>, IHandle<ResetToFactorySettingsEvent>
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly WhiteListProvider _whiteListProvider;

        public WhiteListService(IEventAggregator eventAggregator, WhiteListProvider whiteListProvider)
        {
            _eventAggregator = eventAggregator;
            _whiteListProvider = whiteListProvider;
        }

        public List<ProcessData> GetAllWhitelistProcesses()
        {
            return _whiteListProvider.GetAll();
        }

        public Version GetObbebexWhitelistVersion()
        {
            return _whiteListProvider.GetObbebexWhitelistVersion();
        }

        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            // Published once at startup so views fill the list without waiting for a change.
            _eventAggregator.PublishOnUIThread(new WhiteListChangedEvent());
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void Handle(AbortAlarmEvent message)
        {
            // Adds only a process carried by the abort event and marked as identified. A null
            // message or a null process adds nothing and publishes nothing.
            if (message?.WhitelistProcess?.ProcessIdentified == true)
            {
                _whiteListProvider.AddToList(message.WhitelistProcess);
                _eventAggregator.PublishOnUIThread(new WhiteListChangedEvent());
            }
        }

        public void Handle(AddToWhitelistEvent message)
        {
            // Builds process data from the executable path. A process that is not identified is
            // dropped without an event.
            var processData = ProcessDataFactory.Create(message.ExecutableFullName);

            if (processData.ProcessIdentified)
            {
                _whiteListProvider.AddToList(processData);
                _eventAggregator.PublishOnUIThread(new WhiteListChangedEvent());
            }
        }

        public void Handle(DeleteWhitelistEntryEvent message)
        {
            _whiteListProvider.DeleteFromWhiteList(message.ProcessData);
            _eventAggregator.PublishOnUIThread(new WhiteListChangedEvent());
        }

        public void Handle(ResetToFactorySettingsEvent message)
        {
            // Every reset restores the Obbebex list. The user's own entries are deleted only on a
            // complete reset.
            _whiteListProvider.RestorObbebexWhitelist();

            if (message.ResetComplete)
            {
                _whiteListProvider.DeleteUserWhitelist();
            }

            _eventAggregator.PublishOnUIThread(new WhiteListChangedEvent());
        }
    }
}
