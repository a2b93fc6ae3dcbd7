/*
 * Packs and unpacks ZIP archives through ZipStorer. RepairExcel uses UnZipToFolder and then
 * ZipFolder as a round trip on the same file.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace ConvertExcelToTxt
{
    public class ZipHelper
    {
        public static void ZipFolder(string srcFolder, string targetZip, bool isContainSrcFolder)
        {
            using (ZipStorer zip = ZipStorer.Create(targetZip, string.Empty))
            {
                string[] fileNames = Directory.GetFiles(srcFolder, "*.*", SearchOption.AllDirectories);
                foreach (string fileName in fileNames)
                {
                    string fileNameInZip = "";
                    if (isContainSrcFolder)
                    {
                        string prefixString = Directory.GetParent(srcFolder).FullName;
                        // With a source of C:\t\abc, the file C:\t\abc\x.xml is stored as
                        // \abc\x.xml, so the archive keeps the folder name as its first segment.
                        fileNameInZip = fileName.Substring(prefixString.Length);
                    }
                    else
                    {
                        // C:\t\abc\xl\a.xml becomes \xl\a.xml. The leading separator is passed to
                        // ZipStorer unchanged.
                        fileNameInZip = fileName.Substring(srcFolder.Length);
                    }
                    zip.AddFile(ZipStorer.Compression.Deflate, fileName, fileNameInZip, string.Empty);
                }
            }

        }

        public static void UnZipToFolder(string srcZipFile, string targetFolder)
        {
            string targetRoot = Path.GetFullPath(targetFolder);
            // The trailing separator stops the StartsWith check below from matching a sibling
            // folder. For example, a root of C:\temp\abc would otherwise accept C:\temp\abc2\x.
            if (!targetRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                targetRoot += Path.DirectorySeparatorChar;
            using (ZipStorer zip = ZipStorer.Open(srcZipFile, FileAccess.Read))
            {
                foreach (var entry in zip.Files)
                {
                    byte[] content = new byte[] { };
                    string fileNameInZip = entry.Key;
                    // GetFullPath resolves ".." segments, so an entry such as ../x.xml points
                    // outside the root and raises an exception before anything is written.
                    string destFilePath = Path.GetFullPath(Path.Combine(targetRoot, fileNameInZip));
                    if (!destFilePath.StartsWith(targetRoot, StringComparison.OrdinalIgnoreCase))
                        throw new IOException("Entry is outside the target folder: " + fileNameInZip);
                    ZipStorer.ZipFileEntry extractEntry = entry.Value;
                    // Reads the whole entry into the content array in memory.
                    zip.ExtractFile(ref extractEntry, ref content);
                    string destDir = Path.GetDirectoryName(destFilePath);
                    // Creates nested folders such as xl\worksheets before the file is written.
                    if (!Directory.Exists(destDir))
                        Directory.CreateDirectory(destDir);
                    File.WriteAllBytes(destFilePath, content);
                }
            }
        }
    }
}
