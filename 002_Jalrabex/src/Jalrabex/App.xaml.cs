/*
 * Sets up the app's root UI: the constructor loads the XAML-declared components, then SetMainPage
 * logs an entry and installs a tabbed page holding three navigation stacks.
 */
using Xamarin.Forms;
using Jalrabex.Views;
using EvraNo.Debug;

namespace Jalrabex
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            SetMainPage();
        }

        public static void SetMainPage()
        {
            DebugLog.AddStringUser("Initialize");
            // Uses the running Application rather than an instance, so this static method can
            // rebuild the tabs later, each call creating fresh pages.
            var app = Application.Current;
            var mainPage = new TabbedPage() {
                Children =
                {
                    new NavigationPage(new VehiclePage() { Title = "Vehicle"}) {Title = "Vehicle"},
                    new NavigationPage(new DiagnosticsPage() { Title = "Diagnostics", }) { Title = "Diagnostics" },
                    new NavigationPage(new AboutPage()) {Title = "About"},
                }
            };
            app.MainPage = mainPage;
        }
    }
}
