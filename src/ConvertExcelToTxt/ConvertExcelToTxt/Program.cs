/*
 * Console entry point that reads a folder path, passes it to RepairExcel.Repair, and then waits
 * for a key press before closing.
 */
using System;

namespace ConvertExcelToTxt
{
    class Program
    {
        static void Main(string[] args)
        {

            Console.WriteLine("Please input the folder of xlsx file need repair:");
            var folder = Console.ReadLine();
            RepairExcel.Repair(folder);
            Console.WriteLine("Repair finish.Press Enter to exit.");
            // Any key ends the wait, not only Enter.
            Console.ReadKey();

        }

        static string RemoveSpace(string sourceString)
        {
            return (sourceString ?? "").Replace("\r", "").Replace("\n", "").Replace("\t","").Replace("0x","").Trim();
        }
    }
}
