/*
 * Rewrites each .xlsx file under a folder and its subfolders in place. Each workbook is unpacked
 * into its own temporary directory under the executable's folder. In every worksheet XML file,
 * control characters are replaced with spaces. The directory is then zipped back over the original
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ConvertExcelToTxt
{
    class RepairExcel
    {
        internal static void Repair(string folder)
        {
            var xlsxList = Directory.GetFiles(folder, "*.xlsx", SearchOption.AllDirectories);
            foreach (var excel in xlsxList)
            {
                Console.WriteLine("Reapir ... " + excel);
                // A new GUID folder for each workbook means the later ZipFolder call packs only
                // this workbook's parts.
                string tempFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"temp", Guid.NewGuid().ToString());
                ZipHelper.UnZipToFolder(excel, tempFolder);
                foreach (string sheetXmlPath in Directory.GetFiles(Path.Combine(tempFolder, "xl", "worksheets"), "*.xml"))
                {
                    string alltext = File.ReadAllText(sheetXmlPath, Encoding.UTF8);
                    List<char> errorCharList = alltext.ToList().FindAll(c => c <= 0x1f && c > 0x00 || c == 0x7f).Distinct().ToList();
                    errorCharList.ForEach(s => { alltext = alltext.Replace(s, ' '); }
                    );

                    File.WriteAllText(sheetXmlPath, alltext, Encoding.UTF8);
                }
                // With false, entry names are relative to tempFolder, so the package root keeps
                // the unpacked layout.
                ZipHelper.ZipFolder(tempFolder, excel, false);

            }
        }
    }
}
