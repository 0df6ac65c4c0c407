/*
 * Starts the app through the test host and checks its three tabs, the About texts and the
 * navigation bar colour. It also checks that ACES.db and dlvehicle.db are copied into the Personal
 * folder, and copied again over a changed file on the next start. The second test uses
 * File_IO.FileIO's static methods to show that text, serialized objects and streams all use that
 * folder, while ReadAsset returns the bundled database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xunit;

namespace Jalrabex.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Folder holding the reference database files that the copies are compared against.
        /// </summary>
        static readonly string Assets = Path.Combine(AppContext.BaseDirectory, "Assets");

        [Fact]
        public void StartShowsTheTabsAndCopiesTheDatabasesAfresh()
        {
            TabbedPage tabs = TestApp.Start();
            string files = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            Assert.Equal(new[] { "Vehicle", "Diagnostics", "About" }, tabs.Children.Select(tab => tab.Title));
            Assert.Equal(Path.Combine(files, "ACES.db"), Globals.AcesDbFilePath);
            Assert.Equal(Path.Combine(files, "dlvehicle.db"), Globals.VehicleDBFilePath);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Assets, "ACES.db")), File.ReadAllBytes(Globals.AcesDbFilePath));
            Assert.Equal(Color.FromHex("#2196F3"), ((Style)Application.Current.Resources["NavigationPage"]).Setters[0].Value);
            Assert.Equal(new[] { "Jalrabex", "Version 1.0" }, TestApp.Texts(TestApp.Tab(tabs, "About")));

            // Spoil the copy so the next start has to replace it; if an existing file were kept,
            // "changed" would stay and the comparison below would fail.
            File.WriteAllText(Globals.VehicleDBFilePath, "changed");
            TestApp.Start();
            Assert.Equal(File.ReadAllBytes(Path.Combine(Assets, "dlvehicle.db")), File.ReadAllBytes(Globals.VehicleDBFilePath));
        }

        [Fact]
        public void FileIOReachesTheAndroidFileStorage()
        {
            TestApp.Start();
            string files = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            File_IO.FileIO.SaveFile("note.txt", "hello");
            Assert.Equal("hello", File_IO.FileIO.LoadFile("note.txt"));
            Assert.True(File_IO.FileIO.FileExists("note.txt"));
            Assert.False(File_IO.FileIO.FileExists("never-saved.txt"));

            List<string> list = new List<string> { "P0133", "U0100" };
            File_IO.FileIO.SaveObjectToFile(list, "codes.bin");
            Assert.Equal(list, File_IO.FileIO.GetObjectFromFile("codes.bin"));

            // Every SQLite database file begins with these 15 characters, so this shows ReadAsset
            // returned the database's bytes.
            Assert.Equal("SQLite format 3", Encoding.ASCII.GetString(File_IO.FileIO.ReadAsset("dlvehicle.db"), 0, 15));
            // The cast assumes GetFileStream opens a FileStream; its Name shows where the file was
            // put.
            using (FileStream stream = (FileStream)File_IO.FileIO.GetFileStream("note.txt"))
                Assert.Equal(Path.Combine(files, "note.txt"), stream.Name);
        }
    }
}
