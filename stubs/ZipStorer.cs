// Stand-in for ZipStorer, the zip class ZipHelper calls: only the members it uses,
// handing the real zip work on to the framework's ZipArchive.
using System.Collections.Generic;
using System.Linq;

namespace System.IO.Compression
{
    /// <summary>
    /// Wraps a framework ZipArchive, so creating, opening, listing, adding and extracting all go
    /// through it; AddFile ignores its compression method and always uses the Optimal level.
    /// </summary>
    public class ZipStorer : IDisposable
    {
        public enum Compression { Deflate }

        public struct ZipFileEntry
        {
            internal ZipArchiveEntry Entry;
        }

        private readonly ZipArchive archive;

        private ZipStorer(ZipArchive archive)
        {
            this.archive = archive;
        }

        public static ZipStorer Create(string file, string comment)
        {
            return new ZipStorer(new ZipArchive(File.Create(file), ZipArchiveMode.Create) { Comment = comment });
        }

        public static ZipStorer Open(string file, FileAccess access)
        {
            return new ZipStorer(ZipFile.Open(file, access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update));
        }

        public Dictionary<string, ZipFileEntry> Files
        {
            get { return archive.Entries.ToDictionary(e => e.FullName, e => new ZipFileEntry { Entry = e }); }
        }

        public void AddFile(Compression method, string pathname, string filenameInZip, string comment)
        {
            string name = filenameInZip.Replace('\\', '/').TrimStart('/');
            archive.CreateEntryFromFile(pathname, name, CompressionLevel.Optimal).Comment = comment;
        }

        public void ExtractFile(ref ZipFileEntry zfe, ref byte[] content)
        {
            using (Stream source = zfe.Entry.Open())
            using (MemoryStream target = new MemoryStream())
            {
                source.CopyTo(target);
                content = target.ToArray();
            }
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
