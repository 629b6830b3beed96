/*
 * Writes, reads and deletes files at full paths on the local disk.
 */
using System.IO;

namespace BLL.Helper
{
    public class LocalStorageManagement
    {
        public void UPLoadFiles(Stream stream, string path)
        {
            // Creates any missing parent folders first; a path with no folder part gives an empty
            // directory name, and that throws.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // File.Create replaces an existing file, and the stream is copied from its current
            // position.
            using (var file = System.IO.File.Create(path))
            {
                stream.CopyTo(file);
            }
        }

        public byte[] ReadFile(string path)
        {
            return System.IO.File.ReadAllBytes(path);
        }

        public void DeleteFile(string path)
        {
            // A missing file is skipped.
            if (System.IO.File.Exists(path))
                System.IO.File.Delete(path);
        }
    }
}
