/*
 * Shows the About tab: the app name in bold and the version from Globals.AppVersion, each on its
 * own row of a grid inside a scroll view.
 */
using System;
using Xamarin.Forms;

namespace Jalrabex.Views
{
    class AboutPage : ContentPage
    {
        Grid layout = new Grid();

        public AboutPage()
        {
            Title = "About";

            layout.Children.Add(new Label { Text = "Jalrabex", HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = 22, FontAttributes = FontAttributes.Bold }, 0, 0);

            layout.Children.Add(new Label { Text = "Version " + Globals.AppVersion, HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = 16 }, 0, 1);

            this.Content = new ScrollView { Content = layout };
        }
    }
}
