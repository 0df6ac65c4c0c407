/*
 * Tests the Vehicle tab and the aces_browser classes against the test ACES.db and dlvehicle.db.
 * The tab tests step a single Picker through the selectors, going back and forth, then read the
 * summary and the module list. The others call AcesSelector directly for headers, prerequisites,
 * option filtering and saving and loading a selection, and VehicleToModule for a vehicle's
 * modules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using aces_browser;
using Xamarin.Forms;
using Xunit;

namespace Jalrabex.Tests
{
    public class VehicleTests
    {
        static readonly string AcesDb = Path.Combine(AppContext.BaseDirectory, "Assets", "ACES.db");
        static readonly string VehicleDb = Path.Combine(AppContext.BaseDirectory, "Assets", "dlvehicle.db");

        /// <summary>
        /// Selects an option by its text; text missing from ItemsSource gives index -1, which
        /// leaves the picker with no selection.
        /// </summary>
        static void Pick(Picker picker, string option)
        {
            picker.SelectedIndex = picker.ItemsSource.IndexOf(option);
        }

        [Fact]
        public void PickingThroughTheSelectorsListsTheVehiclesModules()
        {
            ContentPage page = TestApp.Tab(TestApp.Start(), "Vehicle");
            // The same picker serves every selector: its Title names the selector being asked and
            // its ItemsSource holds that selector's options.
            Picker picker = AndroidHost.Program.Views(page.Content).OfType<Picker>().Single();
            Assert.Equal("Year", picker.Title);
            Assert.Equal(new[] { "2015", "2016" }, picker.ItemsSource.Cast<string>());
            TestApp.Tap(page, "Back");
            Assert.Equal("Year", picker.Title);

            Pick(picker, "2015");
            // No model is picked here, yet the next prompt is Sub Model and the summary below
            // names Camry.
            Pick(picker, "Toyota");
            Assert.Equal("Sub Model", picker.Title);
            Pick(picker, "XLE");
            Assert.Equal("Engine Liters", picker.Title);
            Pick(picker, "3.5");
            // Once every selector is answered, the picker hides and the summary and modules are
            // shown instead.
            Assert.False(picker.IsVisible);
            Assert.Equal(new[] { "Vehicle", "2015 Toyota Camry XLE 3.5", "Modules", "ECM\nABS\nSRS\nBCM\nIPC\nEPS\nHVAC\nNAV\nBSM" }, TestApp.Texts(page));

            // Back returns to the last selector, which offers both engines again.
            TestApp.Tap(page, "Back");
            Assert.True(picker.IsVisible);
            Assert.Equal("Engine Liters", picker.Title);
            Assert.Equal(new[] { "2.5", "3.5" }, picker.ItemsSource.Cast<string>());
            Pick(picker, "2.5");
            // With the 2.5 engine the list has eight modules; BSM drops out.
            Assert.Equal("ECM\nABS\nSRS\nBCM\nIPC\nEPS\nHVAC\nNAV", TestApp.Texts(page).Last());
        }

        [Fact]
        public void AVehicleWithoutADriveTypeStillListsItsModules()
        {
            ContentPage page = TestApp.Tab(TestApp.Start(), "Vehicle");
            // Edits the copy the app uses, and the next Start copies it anew from Assets.
            using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(Globals.AcesDbFilePath))
                db.Execute("DELETE FROM VehicleToDriveType WHERE VehicleID = 1001");
            Picker picker = AndroidHost.Program.Views(page.Content).OfType<Picker>().Single();

            Pick(picker, "2015");
            Pick(picker, "Toyota");
            Pick(picker, "LE");
            // Picking LE hides the picker without an Engine Liters prompt, and the summary shows
            // the 2.5 engine.
            Assert.False(picker.IsVisible);
            Assert.Equal("2015 Toyota Camry LE 2.5", TestApp.Texts(page)[1]);
            Assert.Equal("ECM\nABS\nSRS\nBCM\nIPC\nEPS", TestApp.Texts(page).Last());
        }

        [Fact]
        public void HeadersAndPrerequisitesFollowTheGeneralSelections()
        {
            AcesSelector selector = new AcesSelector(AcesDb);
            Assert.Equal(AcesSelector.HEADER_GENERAL, selector.GetHeaders()[0]);
            Assert.Equal(new[] { "Year", "Make", "Model", "Sub Model" }, selector.GetListOfSelectors(AcesSelector.HEADER_GENERAL));
            // GetPrequisite names the selector that must be set first, here Year for Make, and
            // gives null once that selector is set.
            Assert.Equal(AcesSelector.SELECTOR_YEAR, selector.GetPrequisite(AcesSelector.SELECTOR_MAKE));
            Assert.Equal(AcesSelector.HEADER_GENERAL, selector.GetHeaderPrerequisite(AcesSelector.HEADER_ENGINE));

            selector.SetSelection(AcesSelector.SELECTOR_YEAR, 2016, "2016");
            Assert.Null(selector.GetPrequisite(AcesSelector.SELECTOR_MAKE));
            // Each pass checks that General is still incomplete, then picks the last option
            // offered for the next selector.
            string[] choices = { AcesSelector.SELECTOR_MAKE, AcesSelector.SELECTOR_MODEL, AcesSelector.SELECTOR_SUBMODEL };
            foreach (string choice in choices)
            {
                Assert.False(selector.GetHeaderIsComplete(AcesSelector.HEADER_GENERAL));
                selector.GetListOfOptionsForSelector(choice, out List<int> ids, out List<string> values);
                selector.SetSelection(choice, ids[values.Count - 1], values[values.Count - 1]);
            }
            Assert.True(selector.GetHeaderIsComplete(AcesSelector.HEADER_GENERAL));
            Assert.Null(selector.GetHeaderPrerequisite(AcesSelector.HEADER_ENGINE));
            Assert.Equal("Toyota", selector.GetSelectedValueForSelector(AcesSelector.SELECTOR_MAKE));
            Assert.Equal("SE", selector.GetSelectionForSelector(AcesSelector.SELECTOR_SUBMODEL));

            // Clearing General empties the year text and makes Year Make's prerequisite again.
            selector.ClearHeader(AcesSelector.HEADER_GENERAL);
            Assert.Equal("", selector.GetSelectedValueForSelector(AcesSelector.SELECTOR_YEAR));
            Assert.Equal(AcesSelector.SELECTOR_YEAR, selector.GetPrequisite(AcesSelector.SELECTOR_MAKE));
        }

        [Fact]
        public void BodyAndBrakeSelectorsListAndFilterTheirOptions()
        {
            AcesSelector selector = new AcesSelector(AcesDb);
            // Body type options are listed even though nothing has been selected yet.
            selector.GetListOfOptionsForSelector(AcesSelector.SELECTOR_BODY_TYPE, out List<int> ids, out List<string> values);
            Assert.Equal(new[] { "Crew Cab Pickup", "Sedan" }, values);
            selector.SetSelection(AcesSelector.SELECTOR_YEAR, 2015, "2015");
            selector.GetListOfOptionsForSelector(AcesSelector.SELECTOR_REAR_BRAKE_TYPE, out ids, out values);
            Assert.Equal(new[] { "Disc", "Drum" }, values);

            // Choosing Drum narrows the 2015 engine choices to 1.8 alone.
            selector.SetSelection(AcesSelector.SELECTOR_REAR_BRAKE_TYPE, ids[1], values[1]);
            selector.GetListOfOptionsForSelector(AcesSelector.SELECTOR_ENGINE_LITER, out ids, out values);
            Assert.Equal(new[] { "1.8" }, values);
        }

        [Fact]
        public void SelectionListLoadsIntoANewSelector()
        {
            AcesSelector selector = new AcesSelector(AcesDb);
            // Answers every selector that GetNextUserSelector hands out with its first option,
            // until it returns null.
            string current = selector.GetNextUserSelector();
            while (current != null)
            {
                selector.GetListOfOptionsForSelector(current, out List<int> ids, out List<string> values);
                selector.SetSelection(current, ids[0], values[0]);
                current = selector.GetNextUserSelector();
            }

            AcesSelector loaded = new AcesSelector(AcesDb);
            // A fresh selector loaded from the saved list must give back the same list and the
            // same text for every selector under every header.
            loaded.LoadUserSelectionList(selector.GetUserSelectionList());

            Assert.Equal(selector.GetUserSelectionList(), loaded.GetUserSelectionList());
            foreach (string header in selector.GetHeaders())
                foreach (string name in selector.GetListOfSelectors(header))
                    Assert.Equal(selector.GetSelectedValueForSelector(name), loaded.GetSelectedValueForSelector(name));
            Assert.Equal("Civic", loaded.GetSelectedValueForSelector(AcesSelector.SELECTOR_MODEL));
        }

        [Fact]
        public void ANullIdInTheModuleListMatchesAnyVehicle()
        {
            new AcesSelector(AcesDb);
            VehicleToModule modules = new VehicleToModule(VehicleDb);
            // The vehicle is given as a map from each kind of ID to its value.
            List<Dictionary<string, int>> vehicle = new List<Dictionary<string, int>>
            {
                new Dictionary<string, int> { { "Vehicle", 999 }, { "Vehicle To Drive Type", 14001 }, { "Vehicle To Engine Config", 15003 } }
            };

            Assert.Equal(new[] { "ECM", "ABS", "SRS", "BCM", "IPC", "EPS", "HVAC", "NAV", "BSM" }, modules.GetModuleList(vehicle));
        }
    }
}
