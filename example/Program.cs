/*
 * Runs the feedback checks from the command line. It loads every feedback file under the first
 * argument and runs the checks. It then prints the totals and per-lab counts, writes one report
 * per lab into the second argument's folder, and writes summary tables under the working
 * directory.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LibFeedback;

namespace LibFeedback.Example
{
    /// <summary>
    /// Does the caller's part: loads a feedback folder, checks it, prints the counts and writes
    /// the lab reports and the summary tables.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Both folders are needed. With fewer arguments it prints the usage and exits with
            // code 1 before touching any file.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: LibFeedback.Example.exe FEEDBACK_FOLDER REPORT_FOLDER");
                return 1;
            }
            ProgressBar pb = new ProgressBar();
            AllFeedbacks all = new AllFeedbacks(args[0], ref pb);
            // Check fills in each event's errors, and the counts and reports below read them, so
            // it comes first.
            all.Check();

            Console.WriteLine("Feedbacks: " + all.GetNFeedbacks() + "    Wrong feedbacks: " + all.GetNWrongFeedbacks() + "    Errors: " + all.GetNErrors() + "    Warnings: " + all.GetNWarnings());
            foreach (Lab l in all.laboratories)
            {
                Console.WriteLine("\t" + l.laboratory + "    Feedbacks: " + l.GetNFeedbacks() + "    Errors: " + l.GetNError() + "    Warnings: " + l.GetNWarning());
            }

            DirectoryInfo reports = new DirectoryInfo(args[1]);
            all.Report(reports);
            all.WriteSummary();
            Console.WriteLine("Lab reports written to " + reports.FullName);
            // WriteSummary takes no folder, so the path printed here is resolved against the
            // current working directory.
            Console.WriteLine("Summary tables written to " + new DirectoryInfo("./summary").FullName);
            return 0;
        }
    }
}
