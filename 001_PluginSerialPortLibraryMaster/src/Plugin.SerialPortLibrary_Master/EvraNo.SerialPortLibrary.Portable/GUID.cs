/*
 * Holds the default service UUID that SerialPort.Open assigns when none is set.
 */
using System;

namespace EvraNo.SerialPortLibrary {
    public static class GUID {
        private static String DEFINE_GUID() {
            return "";
        }
        public static String SerialPortServiceClass_UUID = "00001101-0000-1000-8000-00805F9B34FB";
    }
}
