/*
 * Entry point that picks a mode from the arguments. Any argument runs the command-line path
 * through RunCMDCore; with none, it hides the main window and starts the ToolsForm GUI.
 * Command-line exceptions are caught and printed to the console with the message and the full
 * trace, instead of ending the process unhandled.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace ObtaRel.CoreTech.Interface
{
    static class Program
    {
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the GUI path.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //Check if the user wants the program to run in GUI mode or stand alone
            if ((args != null) && (args.Length > 0))
            {
                try
                {
                    RunCMDCore runCMD = new RunCMDCore(args);
                    runCMD.Run();

                }
                catch (Exception e)
                {

                    // Exceptions from argument parsing or from the wrapper run all land here.
                    // Because Main returns void, the process still exits with code zero after this
                    // report.
                    Console.WriteLine("!!!ERROR:");
                    Console.WriteLine("The process with the current settings could not be executed for the following reason:");
                    Console.WriteLine("\t" + e.Message);
                    Console.WriteLine("Please verify that the full installation has been performed.");
                    Console.WriteLine("If the problem persists, please contact the developers at: support@taggers.example.");
                    Console.WriteLine("Copy the following information in the mail that you send:");
                    Console.WriteLine("=======================");
                    Console.WriteLine(e.Message);
                    Console.WriteLine(e.ToString());
                    Console.WriteLine("=======================");
                }
            }
            else
            {
                // Hides the process's main window (WindowShowStyle.Hide, value 0) before the form
                // opens.
                ShowWindow(Process.GetCurrentProcess().MainWindowHandle, (Int32)WindowShowStyle.Hide);
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ToolsForm());
            }
        }      
    }
}
