/*
 * Stores and retrieves app data in the Android app's personal folder, with each method resolving
 * the given name against that folder, while bundled assets are read through a static asset
 * manager. The assembly attribute registers the class with the Xamarin.Forms dependency service,
 * so shared code reaches it through IFileIO.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using File_IO.Android;
using Android.Content;
using Android.Content.Res;

[assembly: Xamarin.Forms.Dependency(typeof(File_IO.Android.FileIO))]

namespace File_IO.Android
{
    public class FileIO : IFileIO
    {
        /// <summary>
        /// Must be assigned before ReadAsset is called, or that call throws on a null reference.
        /// </summary>
        public static AssetManager assets;
        public void Save(string filename, string text)
        {
            var docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var filePath = Path.Combine(docsPath, filename);
            // Overwrites any existing file with the same name.
            File.WriteAllText(filePath, text);
        }

        public string Load(string filename)
        {
            var docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var filePath = Path.Combine(docsPath, filename);
            return System.IO.File.ReadAllText(filePath);
        }

        public byte[] ReadAsset(string filename)
        {
            byte[] buffer;
            using (BinaryReader br = new BinaryReader(assets.Open(filename)))
            {
                // Returns at most 36864 bytes, so a longer asset comes back truncated; a shorter
                // one yields a shorter array.
                buffer = br.ReadBytes(36864);
            }
            return buffer;
        }

        public Stream GetFileStream(string filename)
        {
            var docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var filePath = Path.Combine(docsPath, filename);
            // Creates an empty file if none exists; the caller owns the returned stream and must
            // dispose it.
            return new FileStream(filePath, FileMode.OpenOrCreate);
        }

        public void SaveObjectToFile(object obj, string filename)
        {
            var docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var filePath = Path.Combine(docsPath, filename);
            IFormatter formatter = new BinaryFormatter();
            // FileMode.Create truncates an existing file, and FileShare.None blocks other opens
            // while writing.
            using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // Throws SerializationException if obj's type is not marked serializable.
                formatter.Serialize(stream, obj);
            }
        }

        public object GetObjectFromFile(String filename)
        {
            var docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var filePath = Path.Combine(docsPath, filename);
            IFormatter formatter = new BinaryFormatter();
            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                object o = formatter.Deserialize(stream);
                return o;
            }
        }

        public bool FileExists(string filename)
        {
            var docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var filePath = Path.Combine(docsPath, filename);
            return File.Exists(filePath);
        }
    }
}
