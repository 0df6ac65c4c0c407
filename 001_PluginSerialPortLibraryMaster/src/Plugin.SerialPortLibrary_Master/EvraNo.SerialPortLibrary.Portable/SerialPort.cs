/*
 * Portable facade in which each SerialPort instance owns its own platform implementation and
 * forwards every property and method to it unchanged. The static GetPortIDs builds a separate
 * implementation only to list ports, so it needs no instance. Open first fills in the default
 * service UUID when the caller has not set one, then delegates.
 */
using System;
using EvraNo.SerialPortLibrary.Abstractions;

namespace EvraNo.SerialPortLibrary {
    public class SerialPort {
        #region Properties
        /// <summary>
        /// There is one implementation per SerialPort, so PortID, UUID and the connection belong to
        /// this instance alone.
        /// </summary>
        ISerialPortLibrary Current = CreateSerialPortLibrary();

        /// <summary>
        /// This is the single place that picks the implementation; both the instance field and the
        /// static GetPortIDs go through it.
        /// </summary>
        static ISerialPortLibrary CreateSerialPortLibrary() {
            return new SerialPortLibraryImplementation();
        }

        /// <summary>
        /// Builds the exception that tells callers to reference the platform package from the
        /// application project.
        /// </summary>
        internal static Exception NotImplementedInReferenceAssembly() {
            return
                new NotImplementedException(
                    "This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }


        public String PortID {
            get { return Current.PortID; }
            set { Current.PortID = value; }
        }

        public String UUID {
            get { return Current.UUID; }
            set { Current.UUID = value; }
        }

        public bool IsOpen {
            get { return Current.IsOpen; }
        }

        public Int32 BaudRate {
            get { return Current.BaudRate; }
            set { Current.BaudRate = value; }
        }


        public Int32 BytesToRead {
            get { return Current.BytesToRead; }
        }


        #endregion

        #region Implementation
        /// <summary>
        /// Uses a fresh implementation so ports can be listed before any SerialPort exists.
        /// </summary>
        public static string[] GetPortIDs() {
            return CreateSerialPortLibrary().GetPortIDs();
        }

        /// <summary>
        /// Only a null UUID is replaced, so a UUID the caller set is kept.
        /// </summary>
        public void Open()  {
            if (Current.UUID == null)
                Current.UUID = GUID.SerialPortServiceClass_UUID;
            Current.Open();
        }

        public void Close() {
            Current.Close();
        }

        public Int32 Read(byte[] buffer, Int32 offset, Int32 count) {
            return Current.Read(buffer, offset, count);
        }

        public Int32 ReadByte()  {
            return Current.ReadByte();
        }

        public void Write(byte[] buffer, Int32 offset, Int32 count) {
            Current.Write(buffer, offset, count);
        }

        public void Write(String text) {
            Current.Write(text);
        }

        public void Write(byte[] data) {
            Current.Write(data);
        }
        #endregion
    }
}
