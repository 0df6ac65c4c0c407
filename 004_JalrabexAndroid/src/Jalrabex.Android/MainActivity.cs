/*
 * Starts the Android app by copying two SQLite database files ("ACES.db" and "dlvehicle.db") from
 * the APK assets into the app's documents folder, then starts Xamarin.Forms. Both copies finish
 * before the paths are stored in Globals and before App is created, so the shared code sees both
 * files on disk.
 */
using System;
using System.IO;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using File_IO.Android;

namespace Jalrabex.Droid
{
    /// <summary>
    /// Rotation and screen-size changes do not recreate this activity, so OnCreate and its database
    /// copies do not run again on rotation.
    /// </summary>
    [Activity(Label = "Jalrabex",
              Theme = "@style/MyTheme",
              MainLauncher = true,
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            FileIO.assets = this.Assets;
            string dbDataFolder= System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

            string acesDBName = "ACES.db";
            string acesDBFilePath = System.IO.Path.Combine(dbDataFolder, acesDBName);
            // Runs on every launch and overwrites any earlier copy, so changes made to the device
            // files do not survive a restart.
            this.CopyAcesDatabaseToDevice(acesDBFilePath, acesDBName);

            string vehicleDBName = "dlvehicle.db";
            string vehicleDBFilePath = System.IO.Path.Combine(dbDataFolder, vehicleDBName);
            this.CopyAcesDatabaseToDevice(vehicleDBFilePath, vehicleDBName);


            Globals.AcesDbFilePath = acesDBFilePath;
            Globals.VehicleDBFilePath = vehicleDBFilePath;

            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            // Forms must be initialised before LoadApplication creates the shared App.
            Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());

            
        }

        private void CopyAcesDatabaseToDevice(string filepath, string filename)
        {
            const int length = 2048;
            var assets = Android.App.Application.Context.Assets;
            BinaryReader br = new BinaryReader(assets.Open(filename));
            // Deleting first means no bytes from an older, longer file remain.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            BinaryWriter bw = new BinaryWriter(new FileStream(filepath, FileMode.Create, FileAccess.Write));
            for (int i = 0; true; i++)
            {
                
                // Reads in 2048-byte chunks; a 5000-byte asset gives 2048, 2048, 904, then an
                // empty array, which ends the loop.
                byte[] buffer = br.ReadBytes(length);
                if (buffer == null || buffer.Length == 0)
                {
                    break;
                }
                bw.Write(buffer);
            }
            br.Close();
            bw.Close();
        }
    }
}
