/*
 * Lets the user choose a vehicle one selector at a time, then lists its modules. AcesSelector
 * keeps the choices and says which selector comes next or came before. ShowSelector fills the
 * picker with that selector's options, and a pick records the choice and moves on. When no
 * selector is left, the picker is hidden and VehicleToModule turns the chosen core selectors into
 * the module list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using aces_browser;

namespace Jalrabex.Views
{
    class VehiclePage : ContentPage
    {
        Grid layout = new Grid();

        Label VehicleTitle = new Label { Text = "Vehicle", HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = 22, FontAttributes = FontAttributes.Bold };

        Label LabelVehicle = new Label
        {
            Text = "-",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            FontSize = 16,
            HorizontalTextAlignment = TextAlignment.Center,
        };

        Label LabelModulesTitle = new Label { Text = "Modules", IsVisible = false, HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = 16, FontAttributes = FontAttributes.Bold };

        Picker SelectorPicker = new Picker();

        Label LabelModules = new Label
        {
            Text = "",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            FontSize = 16,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Color.FromRgba(0, 0, 0, 0.50),
        };

        ToolbarItem BackButton = new ToolbarItem();

        /// <summary>
        /// This sets the order of the parts in the vehicle line. With only year, make and model
        /// chosen, the line is those three values joined by spaces.
        /// </summary>
        string[] VehicleSelectors = { AcesSelector.SELECTOR_YEAR, AcesSelector.SELECTOR_MAKE, AcesSelector.SELECTOR_MODEL, AcesSelector.SELECTOR_SUBMODEL, AcesSelector.SELECTOR_ENGINE_LITER };

        AcesSelector Selector;
        VehicleToModule ModuleList;
        string CurrentSelector;
        /// <summary>
        /// OptionIds and OptionValues are parallel lists for CurrentSelector: the picker shows the
        /// values, and the same index gives the id passed to SetSelection.
        /// </summary>
        List<int> OptionIds;
        List<string> OptionValues;


        public VehiclePage()
        {
            Selector = new AcesSelector(Globals.AcesDbFilePath);
            ModuleList = new VehicleToModule(Globals.VehicleDBFilePath);

            layout.Children.Add(VehicleTitle, 0, 0);
            layout.Children.Add(LabelVehicle, 0, 1);
            layout.Children.Add(LabelModulesTitle, 0, 2);
            layout.Children.Add(SelectorPicker, 0, 3);
            layout.Children.Add(LabelModules, 0, 4);

            this.Content = new ScrollView { Content = layout };

            SelectorPicker.SelectedIndexChanged += HandlePickerSelected;

            BackButton.Text = "Back";
            BackButton.Command = new Command(() => HandleButtonBack());
            this.ToolbarItems.Add(BackButton);

            ShowSelector(Selector.GetNextUserSelector());
        }

        private void HandlePickerSelected(object sender, EventArgs e)
        {
            // -1 means no item is selected, so there is no option to record.
            if (SelectorPicker.SelectedIndex < 0)
                return;

            Selector.SetSelection(CurrentSelector, OptionIds[SelectorPicker.SelectedIndex], OptionValues[SelectorPicker.SelectedIndex]);
            ShowSelector(Selector.GetNextUserSelector());
        }

        private void HandleButtonBack()
        {
            // A null from GetPreviousUserSelector leaves the page as it is.
            string Previous = Selector.GetPreviousUserSelector();
            if (Previous != null)
            {
                ShowSelector(Previous);
            }
        }

        private void ShowSelector(string selector)
        {
            CurrentSelector = selector;
            // Each of VehicleSelectors goes through GetSelectedValueForSelector, and empty strings
            // (not chosen yet) are dropped. If none is chosen, the label shows "-".
            string Vehicle = string.Join(" ", VehicleSelectors.Select(Selector.GetSelectedValueForSelector).Where(value => value != ""));
            LabelVehicle.Text = Vehicle == "" ? "-" : Vehicle;

            if (selector == null)
            {
                //No selector left: the vehicle is chosen, list its modules
                List<Dictionary<string, int>> CoreSelectors = new List<Dictionary<string, int>>();
                // GetCoreSelectors fills the list passed by ref, and GetModuleList reads that
                // list.
                Selector.GetCoreSelectors(ref CoreSelectors);

                LabelModulesTitle.IsVisible = true;
                SelectorPicker.IsVisible = false;
                LabelModules.Text = string.Join("\n", ModuleList.GetModuleList(CoreSelectors));
            }
            else
            {
                // These lists must be refilled before the picker's items change, since the next
                // SelectedIndexChanged indexes into them.
                Selector.GetListOfOptionsForSelector(selector, out OptionIds, out OptionValues);

                LabelModulesTitle.IsVisible = false;
                SelectorPicker.Title = selector;
                SelectorPicker.ItemsSource = OptionValues;
                // The picker is shown again because the module branch hides it.
                SelectorPicker.IsVisible = true;
                LabelModules.Text = "";
            }
        }
    }
}
