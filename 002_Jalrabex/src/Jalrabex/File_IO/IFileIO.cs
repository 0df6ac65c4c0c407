/*
 * Declares the app's file storage operations: text save and load, bundled asset reads, file
 * streams, object serialization to files and an existence check.
 */
using System;
using System.IO;

namespace File_IO
{
    public interface IFileIO
    {
        void Save(string filename, string text);
        string Load(string filename);
        byte[] ReadAsset(string filename);
        Stream GetFileStream(string filename);
        void SaveObjectToFile(object obj, string filename);
        object GetObjectFromFile(String filename);
        bool FileExists(string filename);
    }
}
