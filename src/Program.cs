/*
 * Reads a PDF from standard input and prints it to a named printer. Main parses the arguments into
 * CommandLineOptions and then either calls Print or exits with code -1. Print buffers stdin into
 * memory and hands the stream to PrintPDF. PrintPDF loads the PDF with PdfiumViewer and prints it
 * with the requested printer and copy count. Any exception while reading or printing is written to
 * the console and ends the process with code -2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using PdfiumViewer;
using CommandLine;

namespace PrintingBinary
{
    class Program
    {
        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);

        static void Main(string[] args)
        {
            // Passing -1 attaches to the parent process's console, so console output from this
            // process can appear in the launching console.
            AttachConsole(-1);

            CommandLine.Parser.Default.ParseArguments<CommandLineOptions>(args)
                .WithParsed(Print)
                .WithNotParsed(InvalidParameters);
        }

        private static void InvalidParameters(IEnumerable<Error> errors)
        {
            Environment.Exit(-1);
        }

        private static void Print(CommandLineOptions options)
        {
            try
            {
                using (Stream stdin = Console.OpenStandardInput())
                using (MemoryStream ms = new MemoryStream())
                {
                    // Standard input cannot seek, so the whole PDF is buffered into a memory
                    // stream whose position can be reset.
                    stdin.CopyTo(ms);
                    // Rewinds after the copy; otherwise loading would start at the end of the
                    // buffer.
                    ms.Position = 0;
                    PrintPDF(ms, options);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Environment.Exit(-2);
            }
        }

        private static void PrintPDF(Stream stream, CommandLineOptions options)
        {
            using (var document = PdfDocument.Load(stream))
            {
                using (var printDocument = document.CreatePrintDocument(PdfPrintMode.AdjustForMargin))
                 {
                    printDocument.PrinterSettings.Copies = (short)options.Copies;
                    printDocument.PrinterSettings.PrinterName = options.PrinterName;
                    // StandardPrintController prints without the progress dialog that the default
                    // print controller shows.
                    printDocument.PrintController = new StandardPrintController();
                    printDocument.Print();

                }
            }

        }

    }

}
