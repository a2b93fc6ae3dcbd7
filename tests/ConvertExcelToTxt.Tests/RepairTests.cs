/*
 * Tests check that RepairExcel.Repair rewrites every .xlsx below a folder, subfolders included, so
 * control characters in worksheet XML become spaces. They also check that ZipHelper.ZipFolder,
 * called with true, puts the source folder's name in front of each entry. Last,
 * ZipHelper.UnZipToFolder must throw IOException on an entry that points outside the target. Each
 * test works in its own random folder under the temp path.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Xunit;

namespace ConvertExcelToTxt.Tests
{
    public class RepairTests
    {
        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Arguments alternate entry name and entry text, so the name at index i gets the text at i
        /// + 1.
        /// </summary>
        static void WriteZip(string path, params string[] namesAndTexts)
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(namesAndTexts[i]).Open()))
                        writer.Write(namesAndTexts[i + 1]);
        }

        [Fact]
        public void RepairReplacesControlCharactersInEveryXlsxUnderFolder()
        {
            string folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            string[] files = { Path.Combine(folder, "a.xlsx"), Path.Combine(folder, "sub", "b.xlsx") };
            foreach (string file in files)
                WriteZip(file, "[Content_Types].xml", "<Types/>", "xl/worksheets/sheet1.xml", "<c>a\u0001b\u001fc\u007fd</c>", "xl/worksheets/sheet2.xml", "<c>a\u0002b c\td</c>");

            RepairExcel.Repair(folder);

            foreach (string file in files)
                using (ZipArchive zip = ZipFile.OpenRead(file))
                {
                    // Ordinal sorting makes the check independent of entry order while still
                    // proving the rewrite keeps exactly the three entries.
                    Assert.Equal(new[] { "[Content_Types].xml", "xl/worksheets/sheet1.xml", "xl/worksheets/sheet2.xml" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
                    foreach (string name in new[] { "xl/worksheets/sheet1.xml", "xl/worksheets/sheet2.xml" })
                    {
                        XmlDocument sheet = new XmlDocument();
                        sheet.Load(zip.GetEntry(name).Open());
                        // Both sheets must read "a b c d", so every control character, the tab
                        // included, has to become exactly one space.
                        Assert.Equal("a b c d", sheet.DocumentElement.InnerText);
                    }
                }
        }

        [Fact]
        public void ZipFolderContainingSrcFolderPutsItsNameInFront()
        {
            string folder = NewFolder();
            string src = Path.Combine(folder, "src");
            Directory.CreateDirectory(Path.Combine(src, "xl"));
            File.WriteAllText(Path.Combine(src, "xl", "a.xml"), "<a/>");
            string zipPath = Path.Combine(folder, "out.zip");

            ZipHelper.ZipFolder(src, zipPath, true);

            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
                Assert.Equal("src/xl/a.xml", zip.Entries.Single().FullName);
        }

        [Fact]
        public void UnZipToFolderRefusesEntryOutsideTarget()
        {
            string folder = NewFolder();
            string zipPath = Path.Combine(folder, "bad.zip");
            WriteZip(zipPath, "../outside.txt", "x");

            Assert.Throws<IOException>(() => ZipHelper.UnZipToFolder(zipPath, Path.Combine(folder, "target")));
            // The throw alone is not enough; nothing may have been written beside the target
            // either.
            Assert.False(File.Exists(Path.Combine(folder, "outside.txt")));
        }
    }
}
