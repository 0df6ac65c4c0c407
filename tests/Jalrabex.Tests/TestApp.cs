using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AndroidHost;
using Xamarin.Forms;
using Xunit;

// The app's start, Globals, HOME and BLUETOOTH_BONDED are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalrabex.Tests
{
    // Drives the app as the host does: started by its MainLauncher activity, a tab at a time.
    static class TestApp
    {
        public static TabbedPage Start()
        {
            // Each start is given its own new folder under the temp path.
            return Program.StartApp(Path.Combine(Path.GetTempPath(), "jalrabex-tests", Guid.NewGuid().ToString("N")));
        }

        public static ContentPage Tab(TabbedPage tabs, string title)
        {
            tabs.CurrentPage = tabs.Children.Single(tab => tab.Title == title);
            return Program.CurrentPage(tabs);
        }

        public static List<string> Texts(ContentPage page)
        {
            // Only visible labels count, so showing or hiding a label shifts every index the tests
            // use.
            return Program.Views(page.Content).Where(view => view.IsVisible).OfType<Label>().Select(label => label.Text).ToList();
        }

        public static void Tap(ContentPage page, string text)
        {
            page.ToolbarItems.Single(item => item.Text == text).Command.Execute(null);
        }

        public static void WaitFor(Func<bool> condition)
        {
            // This waits up to 3000 × 10 ms, about 30 s. The last Assert makes a timeout fail the
            // test instead of passing silently.
            for (int i = 0; i < 3000 && !condition(); i++)
                Thread.Sleep(10);
            Assert.True(condition());
        }
    }
}
