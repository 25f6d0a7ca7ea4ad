/*
 * Loads every .feedback file in one directory into Event objects. It indexes them four ways: as a
 * flat event list, and grouped by laboratory, by run and by version. The constructor reads
 * optional provenance from info.txt and then calls Fill, which steps a WinForms progress bar while
 * AddEvent places each event in all four collections. The counters, WriteSummary and Report read
 * the flat list or the groups, and the counters and Report also use the selection flags held on
 * events, labs and runs. Check resets each event's error list and hands the event to the checker.
 * Summary tables go to ./summary and per-laboratory reports go to a directory the caller chooses;
 * both are emptied before writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
namespace LibFeedback
{
    public class AllFeedbacks
    {
        public enum lab
        {
            PADOVA,
            LEBEDEV,
            ROMA,
            LNGS_DEVELOPMENT,
            LNGS,
            LYON,
            BMM,
            CENTRAL_DB_ITALY,
            NAGOYA,
            SALERNO,
            NAPOLI,
            BARI,
            BERN,
            BOLOGNA,
            FRANCE,
            BAM,
            LNF,
            DUBNA,
            NO_LAB
        };

        /// <summary>
        /// Set from the constructor's path; GetVersionDescription also looks for versions.txt
        /// inside it.
        /// </summary>
        public DirectoryInfo feedback_dir;
        /// <summary>
        /// Stays null when the directory does not exist, because the constructor then skips both
        /// the listing and Fill.
        /// </summary>
        public FileInfo[] files;
        /// <summary>
        /// MinValue means no info.txt was read; Report tests for it and prints an UNKNOWN date
        /// instead.
        /// </summary>
        public DateTime date = DateTime.MinValue;
        public string source = "UNKNOWN";
        /// <summary>
        /// Must be non-null before Fill runs, since Fill sets its range and steps it once per file.
        /// </summary>
        public ProgressBar pb;
        public List<Lab> laboratories = new List<Lab>();
        public List<Run> runs = new List<Run>();
        public List<Event> events = new List<Event>();
        public List<Version> versions = new List<Version>();       
        public Checker checker = new Checker();
        
        public enum object_type
        {
            Event,
            Vertex,
            Track,
            Segment
        };
       
        /// <summary>
        /// When the directory is missing nothing is loaded: files stays null and the lists stay
        /// empty, and no error is raised.
        /// </summary>
        public AllFeedbacks (string directory_path, ref ProgressBar p)
        {
            pb = p;
            //Inizializzo le directory che controllo

           
            feedback_dir = new DirectoryInfo (directory_path);
            if (feedback_dir.Exists)
            {
                // info.txt is optional; without it, date and source keep their defaults.
                if (new FileInfo (directory_path + "/info.txt").Exists)
                {
                    StreamReader info_file = new StreamReader (directory_path + "/info.txt");
                    string date_string = info_file.ReadLine ();
                    // Line one is split on single spaces, and tokens 1, 2 and 3 become day, month
                    // and year; line two supplies hour, minute and second from its tokens 1 to 3.
                    // Nothing here catches exceptions, so a missing token or a non-number throws
                    // out of the constructor.
                    string[] date_args = date_string.Split (' ');
                    string time_string = info_file.ReadLine ();
                    string[] time_args = time_string.Split (' ');
                    string source_string = info_file.ReadLine ();
                    info_file.Close ();
                    
                    
                    date = new DateTime (Convert.ToInt32 (date_args [3]),
                                                   Convert.ToInt32 (date_args [2]),
                                                   Convert.ToInt32 (date_args [1]),
                                                   Convert.ToInt32 (time_args [1]),
                                                   Convert.ToInt32 (time_args [2]),
                                                   Convert.ToInt32 (time_args [3]));
                    // The first 7 characters of line three are dropped, and the rest becomes the
                    // source shown in report headers.
                    source = source_string.Substring (7); 
                   
                   
                
                }

                // Only names ending in .feedback are read, so info.txt and versions.txt in the
                // same directory are not picked up.
                files = feedback_dir.GetFiles("*.feedback");

            
                Fill();
            }

          
        }
        /// <summary>
        /// Counts events whose combined IsSelected flag is set.
        /// </summary>
        public int GetNFeedbacks()
        {
            int n = 0;
            foreach (Event e in events)
            {
                if (e.IsSelected)
                {
                    n++;
                }
            }
            return n;
        }
        /// <summary>
        /// Counts selected events with at least one ERROR-level entry. m is reset for each event,
        /// so an event with three errors still adds one.
        /// </summary>
        public int GetNWrongFeedbacks()
        {
            int n = 0;
            int m = 0;
            foreach (Event e in events)
            {
                m = 0;
                if (e.IsSelected)
                {
                    foreach (Error er in e.errors)
                        if (er.level == Error.error_level.ERROR)
                            m++;
                    if (m != 0)
                        n++;
                }
            }
            return n;
        }
        /// <summary>
        /// Sums ERROR-level entries across selected events; WARNING and any other level are not
        /// counted here.
        /// </summary>
        public int GetNErrors()
        {
            int n = 0;
            foreach (Event e in events)
            {
                if (e.IsSelected)
                {
                    foreach (Error er in e.errors)
                    {
                        if (er.level == Error.error_level.ERROR)
                            n++;
                    }
                }
            }
            return n;
        }
        /// <summary>
        /// Same walk as GetNErrors, but counts WARNING-level entries.
        /// </summary>
        public int GetNWarnings()
        {
            int n = 0;
            foreach (Event e in events)
            {
                if (e.IsSelected)
                {
                    foreach (Error er in e.errors)
                    {
                        if (er.level == Error.error_level.WARNING)
                            n++;
                    }
                }
            }
            return n;
        }
        /// <summary>
        /// Builds one Event per file in the order GetFiles returns them and advances the bar by one
        /// per file, so the bar reaches Maximum after the last file.
        /// </summary>
        public void Fill()
        {
            pb.Minimum = 0;
            pb.Maximum = files.Length;
            pb.Value = 0;
            pb.Step = 1;
            
            foreach (FileInfo fi in files) {
        		Console.WriteLine("processing " + fi.Name);
                AddEvent(new Event(fi.FullName));
                pb.PerformStep();
            }
        }
        /// <summary>
        /// Each error list is replaced before checking, so calling Check twice does not keep the
        /// previous call's errors.
        /// </summary>
        public void Check()
        {
            foreach (Event e in events)
            {
                e.errors = new List<Error>();
                checker.check(e);
            }
        }
        /// <summary>
        /// The event goes into the flat list first, then into the lab, run and version groups. Each
        /// grouping scans its list linearly and creates a new group the first time a key is seen.
        /// </summary>
        public void AddEvent(Event ev)
        {
            AddToEvent(ref ev);
            AddToLabs(ref ev);
            AddToRuns(ref ev);
            AddToVersions(ref ev);
        }
        public void AddToEvent(ref Event ev)
        {
            events.Add(ev);
        }
        /// <summary>
        /// Looks up ver in versions.txt. Each line's first space-separated token is parsed as a
        /// number, and on a match the rest of the line, starting with the separating space, becomes
        /// the description: for the line "3 first pass" and ver 3 the result is " first pass".
        /// Every line is read, so a later matching line overrides an earlier one. With no file or
        /// no match the result is UNKNOWN. A line whose first token is not a number makes Convert
        /// throw.
        /// </summary>
        public string GetVersionDescription(long ver)
        {
            string description = "UNKNOWN";
            if(new FileInfo(feedback_dir + "/versions.txt").Exists){
                StreamReader versions_file = new StreamReader(feedback_dir + "/versions.txt");
                while (!versions_file.EndOfStream)
                {
                    string tmp = versions_file.ReadLine();
                    string ver_tmp = tmp.Split(' ')[0];
                    if (ver == Convert.ToInt64(ver_tmp))
                    {
                        description = tmp.Substring(ver_tmp.Length);
                    }
                }
                versions_file.Close();
            }
            return description;
        }
        /// <summary>
        /// The description file is opened only when a version is seen for the first time, because
        /// existing groups return early.
        /// </summary>
        public void AddToVersions(ref Event ev)
        {
            foreach (Version v in versions)
            {
                if (ev.version == v.version)
                {
                    v.AddRef(ref ev);
                    return;
                }
            }
            Version temp = new Version(ev.version, GetVersionDescription(ev.version));
            temp.AddRef(ref ev);
            versions.Add(temp);
        }
        public void AddToLabs(ref Event ev)
        {
            foreach (Lab l in laboratories)
            {
                if (ev.laboratory == l.laboratory)
                {
                    l.AddRef(ref ev);
                    return;
                }
            }
            // The group key is the lab decoded from the file name, so every name that failed to
            // parse lands in one NO_LAB group.
            Lab temp = new Lab(ev.laboratory);
            temp.AddRef(ref ev);
            laboratories.Add(temp);
        }
        public void AddToRuns(ref Event ev)
        {
            foreach (Run r in runs)
            {
                if (ev.run == r.run)
                {
                    r.AddRef(ref ev);
                    return;
                }
            }
            // Run -1 collects events whose event number was -1, zero or could not be parsed.
            Run temp = new Run(ev.run);
            temp.AddRef(ref ev);
            runs.Add(temp);
        }

        /// <summary>
        /// Writes four space-separated tables under ./summary, relative to the working directory,
        /// after deleting any files already there. Each row repeats the fields of its parents
        /// (event, then vertex, then track, then segment), so every table can be read on its own.
        /// The pieces each write a trailing space, and an explicit WriteLine closes every row.
        /// </summary>
        public void WriteSummary()
        {

            DirectoryInfo sum = new DirectoryInfo(@"./summary/");
            if (!sum.Exists)
            {
                sum.Create();
            }
            else
            {
                FileInfo[] files = sum.GetFiles();
                foreach (FileInfo f in files)
                {
                    f.Delete();
                }
            }

            StreamWriter epd = new StreamWriter(sum.FullName + "/events.txt");
            StreamWriter vpd = new StreamWriter(sum.FullName + "/vertices.txt");
            StreamWriter tpd = new StreamWriter(sum.FullName + "/tracks.txt");
            StreamWriter spd = new StreamWriter(sum.FullName + "/segments.txt");

            // Selection flags are not consulted here, so every loaded event is written.
            foreach (Event e in events)
            {

                e.WriteSummary(ref epd); epd.WriteLine();

                foreach (Vertex v in e.vertices)
                {
                    e.WriteSummary(ref vpd);
                    v.WriteSummary(ref vpd); vpd.WriteLine();
                }
                foreach (Track t in e.tracks)
                {
                    bool IS_UPVTX = false;
                    foreach (Vertex v in e.vertices)
                    {
                        // A track is paired with the vertex it leaves through ID_UPVTX. If several
                        // vertices share that ID, the track and its segments are written once per
                        // match.
                        if (t.ID_UPVTX == v.ID_VERTEX)
                        {
                            e.WriteSummary(ref tpd);
                            v.WriteSummary(ref tpd);
                            t.WriteSummary(ref tpd); tpd.WriteLine();
                            foreach (Segment s in t.segs)
                            {
                                e.WriteSummary(ref spd);
                                v.WriteSummary(ref spd);
                                t.WriteSummary(ref spd);
                                s.WriteSummary(ref spd); spd.WriteLine();
                            }
                            IS_UPVTX = true;
                        }
                    }
                    // A track with no matching upstream vertex still gets rows. Ten -1 values fill
                    // the ten vertex fields that Vertex.WriteSummary would write, which keeps the
                    // columns aligned.
                    if (IS_UPVTX == false)
                    {
                        //write an empty vertex

                        e.WriteSummary(ref tpd);
                        tpd.Write("-1 -1 -1 -1 -1 -1 -1 -1 -1 -1 ");
                        t.WriteSummary(ref tpd);
                        tpd.WriteLine();
                        foreach (Segment s in t.segs)
                        {
                            e.WriteSummary(ref spd);
                            spd.Write("-1 -1 -1 -1 -1 -1 -1 -1 -1 -1 ");
                            t.WriteSummary(ref spd);
                            s.WriteSummary(ref spd);
                            spd.WriteLine();
                        }
                    }

                }

            }

            epd.Close();
            vpd.Close();
            tpd.Close();
            spd.Close();

        }
        /// <summary>
        /// Builds the footer of each report. It lists the name, error type, level and description
        /// of every active check, grouped as events, vertices, tracks and segments, with CRLF line
        /// breaks.
        /// </summary>
        public string WriteCheck()
        {
            string s = "--------------------------------PERFORMED CHECK LIST---------------------------------------------------";
            s += "\r\n\r\nChecks on events:";
            foreach (Check_Eve ce in checker.eve_checks)
                if (ce.IsActive)
                    s += "\r\n\tName: " + ce.GetName() + "    Error: " + ce.er_tp + "    Error Level: " + ce.er_lv + "    Description: " + ce.GetDescription();

            s += "\r\n\r\nChecks on vertices:";
            foreach (Check_Vtx cv in checker.vtx_checks)
                if (cv.IsActive)
                    s += "\r\n\tName: " + cv.GetName() + "    Error: " + cv.er_tp + "    Error Level: " + cv.er_lv + "    Description: " + cv.GetDescription();

            s += "\r\n\r\nChecks on tracks:";
            foreach (Check_Trk ct in checker.trk_checks)
                if (ct.IsActive)
                    s += "\r\n\tName: " + ct.GetName() + "    Error: " + ct.er_tp + "    Error Level: " + ct.er_lv + "    Description: " + ct.GetDescription();

            s += "\r\n\r\nChecks on segments:";
            foreach (Check_Seg cs in checker.seg_checks)
                if (cs.IsActive)
                    s += "\r\n\tName: " + cs.GetName() + "    Error: " + cs.er_tp + "    Error Level: " + cs.er_lv + "    Description: " + cs.GetDescription();
            
            return s;
        }
        /// <summary>
        /// Writes one text file per laboratory into dir after emptying it. Labs are visited in enum
        /// declaration order, and a file is written only when a matching Lab group is selected.
        /// Files are named after the enum value, so NO_LAB.txt holds events whose names could not
        /// be parsed.
        /// </summary>
        public void Report(DirectoryInfo dir)
        {
            
            if (!dir.Exists)
            { dir.Create(); }
            else
            {
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo f in files)
                    f.Delete();
                
            }
            foreach (string cname in Enum.GetNames(typeof(lab)))
            {
                foreach (Lab l in laboratories)
                {
                    if ((l.laboratory.ToString() == cname) && (l.IsSelected))
                    {
                        StreamWriter rep = new StreamWriter(dir.FullName + "/" + cname + ".txt");

                        // date keeps MinValue unless info.txt was read. The format string renders
                        // the month name in the current culture.
                        if (date != DateTime.MinValue)
                        {
                            rep.WriteLine("Feedbacks data taken from " + source + " on the " + date.ToString("dd-MMM-yyyy HH:mm:ss") + ".\r\n");
                        }
                        else
                        {
                            rep.WriteLine("Feedbacks data taken from " + source + " on UNKNOWN date.\r\n");
                        }

                        // Every selected run gets a banner in every lab file, even when none of
                        // its events belong to this lab.
                        foreach (Run r in runs)
                        {
                            if (r.IsSelected)
                            {
                                rep.Write("*********************************************************************************************\r\n");
                                // Run numbers -1 and 0 mean no usable event number was decoded;
                                // ConvertRun returns -1 for those.
                                if (r.run == -1 || r.run == 0)
                                    rep.Write("***************************************NO EVENT NUMBER***************************************\r\n");
                                else
                                    rep.Write("*******************************************RUN " + r.run.ToString() + "******************************************\r\n");
                                // Runs hold their own per-lab grouping, and both that Lab entry
                                // and each event must be selected for the event to be reported.
                                foreach (Lab re in r.labs)
                                {
                                    if ((re.laboratory.ToString()==cname) && (re.IsSelected))
                                    {
                                        foreach (Event e in re.events)
                                        {
                                            if (e.IsSelected)
                                            {
                                                // WriteReport returns an empty string for events
                                                // without errors, so only events with errors appear.
                                                rep.Write(e.WriteReport());
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        // The active check list is appended once, at the end of each lab file.
                        rep.Write(WriteCheck());
                        rep.Close();
                    }
                }
            }
        }
    }
}
