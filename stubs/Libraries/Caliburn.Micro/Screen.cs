// Stand-in for Caliburn.Micro 3.x: screens, the window manager and the view conventions the app uses.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    public class Screen : INotifyPropertyChanged
    {
        private object _view;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsActive { get; private set; }

        public void NotifyOfPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public object GetView()
        {
            return _view;
        }

        internal void AttachView(object view)
        {
            _view = view;
        }

        internal void Activate(bool active)
        {
            if (IsActive == active)
            {
                return;
            }

            IsActive = active;
            if (active)
            {
                OnActivate();
            }
            else
            {
                OnDeactivate(false);
            }
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate(bool close)
        {
        }
    }

    public interface IWindowManager
    {
        void ShowWindow(object rootModel);
    }

    /// <summary>
    /// Shows the model's window; a screen is active while its window is visible.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        public void ShowWindow(object rootModel)
        {
            var window = (rootModel as Screen)?.GetView() as Window ?? (Window)ViewLocator.LocateForModel(rootModel);
            if (rootModel is Screen && !window.IsVisible)
            {
                window.IsVisibleChanged -= OnVisibleChanged;
                window.IsVisibleChanged += OnVisibleChanged;
            }

            window.Show();
            window.Activate();
        }

        private static void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((Screen)((Window)sender).DataContext).Activate((bool)e.NewValue);
        }
    }

    /// <summary>
    /// The view of X.ViewModels.YViewModel is X.Views.YView, bound to the model.
    /// </summary>
    public static class ViewLocator
    {
        public static UIElement LocateForModel(object model)
        {
            var modelType = model.GetType();
            var viewName = modelType.FullName.Replace(".ViewModels.", ".Views.");
            viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            var viewType = modelType.Assembly.GetType(viewName)
                ?? throw new InvalidOperationException("No view " + viewName + " for " + modelType.FullName);
            var view = (FrameworkElement)Activator.CreateInstance(viewType);
            view.DataContext = model;
            (model as Screen)?.AttachView(view);
            return view;
        }
    }

    /// <summary>
    /// View.Model on a ContentControl shows the view of the bound model.
    /// </summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(View), new PropertyMetadata(null, (d, e) =>
                ((ContentControl)d).Content = e.NewValue == null ? null : ViewLocator.LocateForModel(e.NewValue)));

        public static object GetModel(DependencyObject d) => d.GetValue(ModelProperty);

        public static void SetModel(DependencyObject d, object value) => d.SetValue(ModelProperty, value);
    }

    /// <summary>
    /// Message.Attach="Method" calls the data context's method, without arguments, on a button's Click.
    /// </summary>
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, (d, e) =>
                ((System.Windows.Controls.Primitives.ButtonBase)d).Click += (sender, args) =>
                {
                    var target = ((FrameworkElement)sender).DataContext;
                    target.GetType().GetMethods().First(m => m.Name == (string)e.NewValue && m.GetParameters().Length == 0).Invoke(target, null);
                }));

        public static string GetAttach(DependencyObject d) => (string)d.GetValue(AttachProperty);

        public static void SetAttach(DependencyObject d, string value) => d.SetValue(AttachProperty, value);
    }
}
