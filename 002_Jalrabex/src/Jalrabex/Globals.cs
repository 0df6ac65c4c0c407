/*
 * Holds app-wide static values: navigation and application references, two database file paths and
 * a fixed version string; all but the version start null.
 */
using System;

using File_IO;

namespace Jalrabex
{
    public static class Globals
    {
        public static Xamarin.Forms.NavigationPage Navigation;
        public static Xamarin.Forms.Application XamarinFormsApp;

        public static string AcesDbFilePath;
        public static string VehicleDBFilePath;

        public static readonly String AppVersion = "1.0";
     
    }
}
