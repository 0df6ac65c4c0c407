// Stand-in for Android itself: starts the MainLauncher activity of Jalrabex.Android as Android would,
// with the app's own folder as HOME (its files go to HOME/Documents, the Personal folder that .NET gives
// on Linux), and shows the app as text. Commands, one a line:
// tab TITLE, tap TEXT (a toolbar item), pick N or pick TEXT (the page's picker), quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Xamarin.Forms;

namespace AndroidHost
{
    // The app's UI thread: what is posted to it runs in turn, and the app is shown again after each.
    class UiLoop : SynchronizationContext
    {
        public readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();

        public override void Post(SendOrPostCallback callback, object state)
        {
            Queue.Add(() => callback(state));
        }
    }

    public static class Program
    {
        static void Main()
        {
            UiLoop loop = new UiLoop();
            Device.MainThread = loop;
            StartApp(Path.Combine(AppContext.BaseDirectory, "app"));
            Show();

            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    string command = line.Trim();
                    loop.Queue.Add(() => Run(command));
                }
                loop.Queue.CompleteAdding();
            }) { IsBackground = true }.Start();

            foreach (Action action in loop.Queue.GetConsumingEnumerable())
            {
                action();
                Show();
            }
        }

        // Starts the app as Android does: its own folder, then the MainLauncher activity's OnCreate.
        public static TabbedPage StartApp(string appFolder)
        {
            Directory.CreateDirectory(Path.Combine(appFolder, "Documents"));
            Environment.SetEnvironmentVariable("HOME", appFolder);
            Type launcher = Assembly.Load("Jalrabex.Android").GetTypes()
                .First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            object activity = Activator.CreateInstance(launcher);
            // Only OnCreate runs, with a null bundle; Android goes on to call OnStart and
            // OnResume, which this host never calls.
            launcher.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
            return (TabbedPage)Xamarin.Forms.Application.Current.MainPage;
        }

        public static ContentPage CurrentPage(TabbedPage tabs)
        {
            return (ContentPage)((NavigationPage)tabs.CurrentPage).CurrentPage;
        }

        public static IEnumerable<View> Views(View view)
        {
            if (view is ScrollView scroll)
                return Views(scroll.Content);
            if (view is Grid grid)
                return grid.Children.SelectMany(Views);
            return new[] { view };
        }

        static void Show()
        {
            TabbedPage tabs = (TabbedPage)Xamarin.Forms.Application.Current.MainPage;
            ContentPage page = CurrentPage(tabs);
            Console.WriteLine();
            Console.WriteLine(string.Join("  ", tabs.Children.Select(tab => tab == tabs.CurrentPage ? "[" + tab.Title + "]" : tab.Title)));
            Console.WriteLine("== " + page.Title + " ==");
            foreach (ToolbarItem item in page.ToolbarItems)
                Console.WriteLine("toolbar: " + item.Text + (item.Command.CanExecute(null) ? "" : " (can't run now)"));
            foreach (View view in Views(page.Content).Where(view => view.IsVisible))
            {
                if (view is Label label)
                    Console.WriteLine(label.Text);
                else if (view is BoxView)
                    Console.WriteLine("----");
                else if (view is Picker picker)
                {
                    Console.WriteLine(picker.Title + ":");
                    for (int i = 0; i < picker.ItemsSource.Count; i++)
                        Console.WriteLine("  " + (i + 1) + ". " + picker.ItemsSource[i] + (i == picker.SelectedIndex ? " (selected)" : ""));
                }
            }
            Console.Write("> ");
        }

        static void Run(string command)
        {
            TabbedPage tabs = (TabbedPage)Xamarin.Forms.Application.Current.MainPage;
            ContentPage page = CurrentPage(tabs);
            string argument = command.Contains(' ') ? command.Substring(command.IndexOf(' ') + 1).Trim() : "";
            if (command.StartsWith("tab "))
            {
                Page tab = tabs.Children.FirstOrDefault(child => string.Equals(child.Title, argument, StringComparison.OrdinalIgnoreCase));
                if (tab == null)
                    Console.WriteLine("No tab " + argument);
                else
                    tabs.CurrentPage = tab;
            }
            else if (command.StartsWith("tap "))
            {
                ToolbarItem item = page.ToolbarItems.FirstOrDefault(toolbarItem => toolbarItem.Text == argument);
                if (item == null || !item.Command.CanExecute(null))
                    Console.WriteLine("Can't tap " + argument);
                else
                    item.Command.Execute(null);
            }
            else if (command.StartsWith("pick "))
            {
                Picker picker = Views(page.Content).OfType<Picker>().FirstOrDefault(view => view.IsVisible);
                int index = picker == null ? -1 : picker.ItemsSource.IndexOf(argument);
                if (index < 0 && picker != null && int.TryParse(argument, out int number))
                    index = number - 1;
                if (index < 0 || index >= picker.ItemsSource.Count)
                    Console.WriteLine("Can't pick " + argument);
                else
                    picker.SelectedIndex = index;
            }
            else
            {
                Console.WriteLine("Commands: tab TITLE, tap TEXT, pick N or pick TEXT, quit");
            }
        }
    }
}
