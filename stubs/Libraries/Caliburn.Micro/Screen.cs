// Stand-in for Caliburn.Micro 3.x: screens, the window manager and the view conventions the app uses.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public class Screen : INotifyPropertyChanged
    {
        private object _view;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsActive { get; private set; }

        public void NotifyOfPropertyChange(string propertyName)
        {
            Execute.OnUIThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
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
            // A missing view throws here; Caliburn.Micro instead returns a TextBlock saying the
            // view cannot be found.
            var viewType = modelType.Assembly.GetType(viewName)
                ?? throw new InvalidOperationException("No view " + viewName + " for " + modelType.FullName);
            var view = (FrameworkElement)Activator.CreateInstance(viewType);
            view.DataContext = model;
            if (model is Screen screen)
            {
                // A model shown in two places answers with the view shown last.
                screen.AttachView(view);
                view.IsVisibleChanged += (sender, e) =>
                {
                    if (view.IsVisible)
                    {
                        screen.AttachView(view);
                    }
                };
            }

            ViewModelBinder.Bind(model, view);
            return view;
        }
    }

    /// <summary>
    /// Caliburn's conventions: a named control binds to the model's member of the same name; a
    /// button calls the method, a content control shows the sub-model's view, a list takes the items
    /// and its selection from Selected[Name].
    /// </summary>
    public static class ViewModelBinder
    {
        public static void Bind(object model, DependencyObject element)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                if (child is FrameworkElement named && !string.IsNullOrEmpty(named.Name))
                {
                    BindNamed(model.GetType(), named);
                }

                if (!(child is UserControl))
                {
                    Bind(model, child);
                }
            }
        }

        private static void BindNamed(Type modelType, FrameworkElement element)
        {
            var name = element.Name;
            if (modelType.GetProperty(name) == null)
            {
                // No Can[Name] guard property is bound to the button's IsEnabled, which
                // Caliburn.Micro's conventions do.
                if (element is ButtonBase && modelType.GetMethods().Any(m => m.Name == name && m.GetParameters().Length == 0)
                    && Message.GetAttach(element) == null)
                {
                    Message.SetAttach(element, name);
                }

                return;
            }

            var property = element is ContentControl && !(element is ButtonBase) && !(element is Label) ? View.ModelProperty
                : element is TextBox ? TextBox.TextProperty
                : element is TextBlock ? TextBlock.TextProperty
                : element is ToggleButton ? ToggleButton.IsCheckedProperty
                : element is Selector ? ItemsControl.ItemsSourceProperty
                : element is Image ? Image.SourceProperty
                : element is ContentControl ? ContentControl.ContentProperty
                : null;
            if (property != null && BindingOperations.GetBindingBase(element, property) == null && element.ReadLocalValue(property) == DependencyProperty.UnsetValue)
            {
                element.SetBinding(property, new Binding(name)
                {
                    Mode = property == TextBox.TextProperty || property == ToggleButton.IsCheckedProperty ? BindingMode.TwoWay : BindingMode.OneWay,
                    UpdateSourceTrigger = property == TextBox.TextProperty ? UpdateSourceTrigger.PropertyChanged : UpdateSourceTrigger.Default
                });
            }

            if (element is Selector && modelType.GetProperty("Selected" + name) != null && BindingOperations.GetBindingBase(element, Selector.SelectedItemProperty) == null)
            {
                element.SetBinding(Selector.SelectedItemProperty, new Binding("Selected" + name) { Mode = BindingMode.TwoWay });
            }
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
    /// Message.Attach="Method" calls the data context's method, without arguments, on a button's Click
    /// or a click on another element.
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// Takes only a bare method name; Caliburn.Micro also parses event triggers and parameters.
        /// </summary>
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, (d, e) =>
            {
                void Invoke(object sender, RoutedEventArgs args)
                {
                    var target = ((FrameworkElement)sender).DataContext;
                    target.GetType().GetMethods().First(m => m.Name == (string)e.NewValue && m.GetParameters().Length == 0).Invoke(target, null);
                }

                if (d is ButtonBase button)
                {
                    button.Click += Invoke;
                }
                else
                {
                    ((UIElement)d).MouseLeftButtonUp += Invoke;
                }
            }));

        public static string GetAttach(DependencyObject d) => (string)d.GetValue(AttachProperty);

        public static void SetAttach(DependencyObject d, string value) => d.SetValue(AttachProperty, value);
    }
}
