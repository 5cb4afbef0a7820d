using System;
using System.Collections.Generic;
using System.Linq;
using AntiRansomware.Repository;
using AntiRansomware.ViewModels;
using Caliburn.Micro;

namespace AntiRansomware
{
    /// <summary>
    /// Creates every service and view model once, each with the ones its constructor takes, and shows
    /// the main window.
    /// </summary>
    public class Bootstrapper
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public Bootstrapper()
        {
            Execute.InitializeWithDispatcher();
            _instances[typeof(IEventAggregator)] = new EventAggregator();
            _instances[typeof(IWindowManager)] = new WindowManager();
            _instances[typeof(IWhiteListRepository)] = GetInstance(typeof(WhiteListRepository));
        }

        /// <summary>
        /// A minimized start stays in the tray until the window is asked for.
        /// </summary>
        public void Start(bool minimized)
        {
            var mainViewModel = GetInstance(typeof(MainViewModel));
            if (!minimized)
            {
                ((IWindowManager)GetInstance(typeof(IWindowManager))).ShowWindow(mainViewModel);
            }
        }

        private object GetInstance(Type type)
        {
            if (!_instances.TryGetValue(type, out var instance))
            {
                var constructor = type.GetConstructors().Single();
                instance = constructor.Invoke(constructor.GetParameters().Select(p => GetInstance(p.ParameterType)).ToArray());
                _instances[type] = instance;
            }

            return instance;
        }
    }
}
