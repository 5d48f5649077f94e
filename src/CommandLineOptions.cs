/*
 * Command-line switches for the printing tool: a required printer name and a copy count.
 */
using CommandLine;

namespace PrintingBinary
{
    class CommandLineOptions
    {
        [Option('p', "printername", Required = true, HelpText = "Printer Name")]
        public string PrinterName { get; set; }

        /// <summary>
        /// Defaults to one copy when the switch is omitted.
        /// </summary>
        [Option('c', "copies", Required = false, Default = 1, HelpText = "Quantity of Copies to Print")]
        public int Copies { get; set; }
    }
}
