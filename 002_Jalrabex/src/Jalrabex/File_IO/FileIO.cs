/*
 * Gives shared code static access to file operations implemented per platform: each method
 * resolves the registered IFileIO through DependencyService at call time and forwards arguments
 * and results unchanged. No state is kept between calls, and an implementation must be registered
 * before any method runs.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace File_IO
{
    public static class FileIO
    {
        public static void SaveFile(string filename, string text)
        {
            DependencyService.Get<IFileIO>().Save(filename, text);
        }

        public static string LoadFile(string filename)
        {
            return DependencyService.Get<IFileIO>().Load(filename);
        }

        public static byte[] ReadAsset(String filename)
        {
            return DependencyService.Get<IFileIO>().ReadAsset(filename);
        }

        public static Stream GetFileStream(String filename)
        {
            return DependencyService.Get<IFileIO>().GetFileStream(filename);
        }

        public static void SaveObjectToFile(Object obj, String filename)
        {
            DependencyService.Get<IFileIO>().SaveObjectToFile(obj, filename);
        }

        /// <summary>
        /// Returns a plain Object, so callers cast the result to the type that was saved.
        /// </summary>
        public static Object GetObjectFromFile(String filename)
        {
            return DependencyService.Get<IFileIO>().GetObjectFromFile(filename);
        }

        public static bool FileExists(String filename)
        {
            return DependencyService.Get<IFileIO>().FileExists(filename);
        }
        
    }
}
