/*
 * Contract for a platform's serial port. A port is picked by PortID from the IDs GetPortIDs lists,
 * then opened. It is read by buffer or byte and written as text or bytes, with IsOpen and
 * BytesToRead giving its state.
 */
using System;

namespace EvraNo.SerialPortLibrary.Abstractions {
    /// <summary>
    /// Serial port as each platform implements it
    /// </summary>
    public interface ISerialPortLibrary {
        String PortID { get; set; }
        String UUID { get; set; }
        Boolean IsOpen { get; }
        Int32 BaudRate { get; set; }
        Int32 BytesToRead { get; }

        string[] GetPortIDs();
        void Open();
        void Close();
        Int32 Read(Byte[] buffer, Int32 offset, Int32 count);
        Int32 ReadByte();
        void Write(String text);
        void Write(byte[] data);
        void Write(Byte[] buffer, Int32 offset, Int32 count);
    }
}
