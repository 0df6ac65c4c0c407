// Stand-in for Xamarin.Forms and its Android platform parts, which can't be had here: only the members
// Jalrabex calls, as plain classes and properties with no bindings engine and no renderers.
// InitializeComponent, which Xamarin generates from App.xaml, is the Application's here and loads the
// embedded App.xaml into Resources. Device.BeginInvokeOnMainThread posts to Device.MainThread, the
// host's UI loop; with none (as in tests) the action runs at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using System.Xml.Linq;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Does nothing in this stub; Xamarin.Forms' Init sets up its Android platform services
        /// before pages are used.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
        }
    }

    public static class Device
    {
        public static SynchronizationContext MainThread { get; set; }

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (MainThread == null)
                action();
            else
                MainThread.Post(state => action(), null);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementor)
        {
            Implementor = implementor;
        }

        public Type Implementor { get; private set; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static T Get<T>() where T : class
        {
            lock (instances)
            {
                if (!instances.ContainsKey(typeof(T)))
                {
                    Type implementor = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(assembly => assembly.GetCustomAttributes<DependencyAttribute>())
                        .Select(attribute => attribute.Implementor)
                        .FirstOrDefault(type => typeof(T).IsAssignableFrom(type));
                    if (implementor == null)
                        return null;
                    instances[typeof(T)] = Activator.CreateInstance(implementor);
                }
                return (T)instances[typeof(T)];
            }
        }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    public class Style
    {
        public string TargetType { get; set; }
        public List<Setter> Setters { get; } = new List<Setter>();
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        public Page MainPage { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        /// <summary>
        /// Only Color and Style entries directly under a ResourceDictionary are loaded here, and
        /// other elements there are skipped. Xamarin's generated InitializeComponent would build
        /// those too.
        /// </summary>
        protected void InitializeComponent()
        {
            Assembly assembly = GetType().Assembly;
            string name = assembly.GetManifestResourceNames().First(resource => resource.EndsWith(GetType().Name + ".xaml"));
            XDocument xaml = XDocument.Load(assembly.GetManifestResourceStream(name));
            XNamespace x = "http://schemas.microsoft.com/winfx/2009/xaml";
            foreach (XElement entry in xaml.Descendants().Where(element => element.Parent != null && element.Parent.Name.LocalName == "ResourceDictionary"))
            {
                if (entry.Name.LocalName == "Color")
                {
                    Resources[(string)entry.Attribute(x + "Key")] = Color.FromHex(entry.Value.Trim());
                }
                else if (entry.Name.LocalName == "Style")
                {
                    Style style = new Style { TargetType = (string)entry.Attribute("TargetType") };
                    foreach (XElement setter in entry.Elements().Where(element => element.Name.LocalName == "Setter"))
                    {
                        string value = (string)setter.Attribute("Value");
                        object resolved = value;
                        if (value.StartsWith("{StaticResource "))
                            resolved = Resources[value.Substring(16).TrimEnd('}').Trim()];
                        style.Setters.Add(new Setter { Property = (string)setter.Attribute("Property"), Value = resolved });
                    }
                    Resources[(string)entry.Attribute(x + "Key") ?? style.TargetType] = style;
                }
            }
        }
    }

    public struct Color
    {
        public double R, G, B, A;

        public static Color FromRgba(double r, double g, double b, double a)
        {
            return new Color { R = r, G = g, B = b, A = a };
        }

        /// <summary>
        /// The digits are read as one RRGGBB number with alpha fixed at 1. Xamarin.Forms reads
        /// #RGB, #ARGB and #AARRGGBB per channel, so those forms come out differently here: "#FFF"
        /// gives R 0, G 15/255, B 1, and an 8-digit alpha is lost.
        /// </summary>
        public static Color FromHex(string hex)
        {
            int rgb = Convert.ToInt32(hex.TrimStart('#'), 16);
            return FromRgba((rgb >> 16 & 0xFF) / 255.0, (rgb >> 8 & 0xFF) / 255.0, (rgb & 0xFF) / 255.0, 1);
        }
    }

    public struct LayoutOptions
    {
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions();
    }

    public enum FontAttributes
    {
        None,
        Bold
    }

    public enum TextAlignment
    {
        Start,
        Center
    }

    public enum GridUnitType
    {
        Absolute,
        Star
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class Command : ICommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public Command(Action execute) : this(execute, null)
        {
        }

        public Command(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            execute();
        }

        public void ChangeCanExecute()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ToolbarItem
    {
        public string Text { get; set; }
        public ICommand Command { get; set; }
    }

    public class Page
    {
        public string Title { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; } = new List<ToolbarItem>();
    }

    public class ContentPage : Page
    {
        public View Content { get; set; }
    }

    public class NavigationPage : Page
    {
        public NavigationPage(Page root)
        {
            CurrentPage = root;
        }

        public Page CurrentPage { get; private set; }
    }

    public class TabbedPage : Page
    {
        Page currentPage;

        public IList<Page> Children { get; } = new List<Page>();

        public Page CurrentPage
        {
            get { return currentPage ?? Children.FirstOrDefault(); }
            set { currentPage = value; }
        }
    }

    public class View
    {
        public bool IsVisible { get; set; } = true;
        public LayoutOptions HorizontalOptions { get; set; }
        public double HeightRequest { get; set; }
    }

    public class Label : View
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public Color TextColor { get; set; }
    }

    public class BoxView : View
    {
        public Color Color { get; set; }
    }

    public class ScrollView : View
    {
        public View Content { get; set; }
    }

    public class Picker : View
    {
        IList itemsSource;
        int selectedIndex = -1;

        public string Title { get; set; }

        public IList ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                SelectedIndex = -1;
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                    return;
                selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedIndexChanged;
    }

    public class Grid : View
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public GridChildren Children { get; } = new GridChildren();

        // The views in the order they were added (the project adds them row by row).
        public class GridChildren : List<View>
        {
            /// <summary>
            /// Column and row are ignored in this stub; Xamarin.Forms places the view in that grid
            /// cell.
            /// </summary>
            public void Add(View view, int left, int top)
            {
                Add(view);
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>
        /// Only sets Application.Current here; Xamarin.Forms also attaches the application to the
        /// activity and shows its MainPage.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
        }
    }
}
