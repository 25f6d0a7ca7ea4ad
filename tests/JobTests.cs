/*
 * Runs the library on the sample folder tests/data the way its callers run it. It covers loading
 * and grouping by lab, run and version, reading a file's name and body, running the checks,
 * counting, writing lab reports and summary tables, and writing an event back out. Each test
 * builds its own AllFeedbacks through Load or LoadChecked and writes into its own temporary
 * folder, so only the sample files are shared. The expected strings and counts are tied to the
 * exact contents of those sample files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibFeedback;
using Xunit;

// A ProgressBar and the working directory (WriteSummary) are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LibFeedback.Tests
{
    /// <summary>
    /// One test for each job of the library, run as its caller runs it on tests/data.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The tests expect lab NAPOLI, run 2011, type CC, version 3 and usernameformat false to be
        /// read from this name.
        /// </summary>
        public const string CC = "brick1_event11000012345_reco6000000000000123_typeCC_date05-Mar-11_version3.feedback";
        public const string NC = "brick2_event12000000042_reco2000000000000007_typeNC_date10-Jun-12_version4.feedback";
        /// <summary>
        /// This name does not follow the brick_event_reco pattern, so the tests expect the fallback
        /// values: -1 fields, NO_LAB, UNKNOWN and usernameformat true.
        /// </summary>
        public const string USER = "manual_check.feedback";
        /// <summary>
        /// Resolved from the test binary's folder, so tests/data has to be copied next to the built
        /// tests.
        /// </summary>
        public static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        public static string NewDir()
        {
            // A GUID name gives each call its own empty folder, so report and summary tests never
            // see each other's files.
            string dir = Path.Combine(Path.GetTempPath(), "libfeedback-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static AllFeedbacks Load(string dir)
        {
            // The constructor takes the bar by ref, and a fresh local per load keeps tests from
            // sharing progress state.
            ProgressBar pb = new ProgressBar();
            return new AllFeedbacks(dir, ref pb);
        }

        /// <summary>
        /// Most tests need the errors as well as the loaded events, so this pairs the load with one
        /// Check.
        /// </summary>
        static AllFeedbacks LoadChecked()
        {
            AllFeedbacks all = Load(Data);
            all.Check();
            return all;
        }

        static Event Find(AllFeedbacks all, string name)
        {
            // Single throws when the name is missing or loaded twice, so every lookup also asserts
            // that the file was loaded exactly once.
            return all.events.Single(e => e.name == name);
        }

        static string[] Kinds(Event e)
        {
            // Sorting the "LEVEL: TYPE" strings makes the comparison independent of the order the
            // checks report in; an ERROR of type SEG_TRACKTYPE_WRONG becomes "ERROR:
            // SEG_TRACKTYPE_WRONG".
            return e.errors.Select(er => er.level + ": " + er.type).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void LoadGroupsEveryFeedbackFileByLabRunAndVersion()
        {
            ProgressBar pb = new ProgressBar();
            AllFeedbacks all = new AllFeedbacks(Data, ref pb);

            Assert.Equal(new DateTime(2011, 3, 5, 14, 30, 15), all.date);
            Assert.Equal("CENTRAL_DB", all.source);
            Assert.Equal(new[] { CC, NC, USER }.OrderBy(s => s), all.events.Select(e => e.name).OrderBy(s => s));
            // Each of the three files lands in its own lab, run and version group. The file with
            // the unpatterned name makes up NO_LAB, run -1 and version -1 UNKNOWN.
            Assert.Equal(new[] { AllFeedbacks.lab.LYON, AllFeedbacks.lab.NAPOLI, AllFeedbacks.lab.NO_LAB },
                all.laboratories.Select(l => l.laboratory).OrderBy(l => l.ToString()).ToArray());
            Assert.Equal(new[] { -1, 2011, 2012 }, all.runs.Select(r => r.run).OrderBy(r => r));
            Assert.Equal(new[] { "-1 UNKNOWN", "3  reconstruction with scanback", "4  reconstruction with manual check" },
                all.versions.Select(v => v.version + " " + v.description).OrderBy(s => s));
            Assert.All(all.laboratories, l => Assert.Single(l.events));
            Assert.All(all.runs, r => Assert.Single(r.events));
            Assert.All(all.versions, v => Assert.Single(v.events));
            // Maximum and value both equal the file count of 3, so loading advances the bar once
            // per feedback file and ends full.
            Assert.Equal(3, pb.Maximum);
            Assert.Equal(3, pb.Value);
            // Opening with FileShare.None fails if anything still holds info.txt or versions.txt
            // open, so this requires the loader to have closed both.
            foreach (string f in new[] { "info.txt", "versions.txt" })
                new FileStream(Path.Combine(Data, f), FileMode.Open, FileAccess.Read, FileShare.None).Close();

            // A folder that does not exist loads as an empty collection instead of throwing.
            Assert.Empty(Load(Path.Combine(Data, "missing")).events);
        }

        [Fact]
        public void ParseReadsTheNameAndLinksTracksToVertices()
        {
            Event e = new Event(Path.Combine(Data, CC));

            // Boxed values are compared with Equals, so the literals need the same types as the
            // fields (the L suffixes, DateTime), or a matching number fails on its type alone.
            Assert.Equal(new object[] { 1, 11000012345L, 6000000000000123L, AllFeedbacks.lab.NAPOLI, 2011, Event.type.CC, new DateTime(2011, 3, 5), 3L, false },
                new object[] { e.brick_number, e.event_number, e.reconstruction, e.laboratory, e.run, e.interaction_type, e.date, e.version, e.usernameformat });
            Assert.Equal(2, e.vertices.Count);
            Assert.Equal(new[] { 1, 2, 3, 4 }, e.tracks.Select(t => t.ID));
            // Track 2 keeps its segments in file order, plate 55 then 54.
            Assert.Equal(new[] { 55, 54 }, e.tracks[1].segs.Select(s => s.ID_PLATE));
            // The links are shared objects: a segment points back to its own track, and a track to
            // the vertex objects held in e.vertices.
            Assert.Same(e.tracks[1], e.tracks[1].segs[0].tr);
            Assert.Same(e.vertices[0], e.tracks[1].UpVtx);
            Assert.Same(e.vertices[1], e.tracks[1].DownVtx);
            Assert.Equal(new[] { 1, 2 }, e.vertices[0].down_tracks.Select(t => t.ID));
            Assert.Equal(new[] { 2 }, e.vertices[1].up_tracks.Select(t => t.ID));
            // The fourth track has no vertex above it, so UpVtx stays null.
            Assert.Null(e.tracks[3].UpVtx);

            Event u = new Event(Path.Combine(Data, USER));
            Assert.Equal(new object[] { -1, -1L, -1L, AllFeedbacks.lab.NO_LAB, -1, Event.type.UNKNOWN, -1L, true },
                new object[] { u.brick_number, u.event_number, u.reconstruction, u.laboratory, u.run, u.interaction_type, u.version, u.usernameformat });
            // The body of an unpatterned file is still parsed; here it holds one track and no
            // vertex.
            Assert.Empty(u.vertices);
            Assert.Single(u.tracks);
        }

        [Fact]
        public void CheckFindsTheFaultsOnceAndSkipsAnInactiveCheck()
        {
            AllFeedbacks all = LoadChecked();
            string[] cc = { "ERROR: SEG_TRACKTYPE_WRONG", "ERROR: TRK_DARKNESS_WRONG", "WARNING: TRK_SUSPECT_IP_FOUND", "WARNING: VTX_OUT_OF_BRICK" };
            Assert.Equal(cc, Kinds(Find(all, CC)));
            Assert.Equal(new[] { "WARNING: EVE_NC_MUON_FOUND" }, Kinds(Find(all, NC)));
            Assert.Equal(new[] { "WARNING: EVE_NO_EVENT_NUMBER" }, Kinds(Find(all, USER)));

            // A second Check must give the same list, so it replaces the earlier errors instead of
            // adding to them.
            all.Check();
            Assert.Equal(cc, Kinds(Find(all, CC)));

            // Turning off Check_Trk_IP drops only the IP warning on the next Check and removes the
            // check from WriteCheck's listing.
            all.checker.all_checks.Single(c => c.GetName() == "Check_Trk_IP").IsActive = false;
            all.Check();
            Assert.Equal(cc.Where(k => !k.EndsWith("IP_FOUND")), Kinds(Find(all, CC)));
            // The trailing space stops the match from hitting a longer check name that starts with
            // Check_Trk_IP.
            Assert.DoesNotContain("Check_Trk_IP ", all.WriteCheck());
        }

        [Fact]
        public void CountsAddUpErrorsAndWarningsByLabAndRun()
        {
            AllFeedbacks all = LoadChecked();

            // CC has 2 errors and 2 warnings, and NC and USER have one warning each, giving 2
            // errors and 4 warnings. Only CC counts as wrong, so warnings alone do not make a
            // feedback wrong.
            Assert.Equal(new[] { 3, 1, 2, 4 }, new[] { all.GetNFeedbacks(), all.GetNWrongFeedbacks(), all.GetNErrors(), all.GetNWarnings() });
            Assert.Equal(new[] { "LYON 1 0 0 1", "NAPOLI 1 1 2 2", "NO_LAB 1 0 0 1" },
                all.laboratories.Select(l => l.laboratory + " " + l.GetNFeedbacks() + " " + l.GetNWrongFeedbacks() + " " + l.GetNError() + " " + l.GetNWarning()).OrderBy(s => s));
            // GetNSelectedEvents counts the run's events that are still selected; run 2011 holds
            // only CC.
            Assert.Equal(1, all.runs.Single(r => r.run == 2011).GetNSelectedEvents());
        }

        [Fact]
        public void AnEventLeftOutBySelectionDropsOutOfCountsAndReports()
        {
            AllFeedbacks all = LoadChecked();
            Event cc = Find(all, CC);
            string dir = NewDir();
            // Clearing any one of the three flags must hide the event. Totals drop to the other
            // two files' 2 feedbacks and 2 warnings, NAPOLI reads all zeros, and its report omits
            // brick 1.
            foreach (Action<bool> select in new Action<bool>[] { cc.SetLabSelected, cc.SetRunSelected, cc.SetVersionSelected })
            {
                select(false);
                Assert.Equal(new[] { 2, 0, 0, 2 }, new[] { all.GetNFeedbacks(), all.GetNWrongFeedbacks(), all.GetNErrors(), all.GetNWarnings() });
                Lab napoli = all.laboratories.Single(l => l.laboratory == AllFeedbacks.lab.NAPOLI);
                Assert.Equal(new[] { 0, 0, 0 }, new[] { napoli.GetNFeedbacks(), napoli.GetNError(), napoli.GetNWarning() });
                Assert.Equal(0, all.runs.Single(r => r.run == 2011).GetNSelectedEvents());
                all.Report(new DirectoryInfo(dir));
                Assert.DoesNotContain("Brick: 1", File.ReadAllText(Path.Combine(dir, "NAPOLI.txt")));

                // Resetting the flag restores the event, so each pass starts again from all three
                // counted.
                select(true);
                Assert.Equal(3, all.GetNFeedbacks());
            }
        }

        [Fact]
        public void ReportWritesOneFilePerLabWithItsErrorsAndTheCheckList()
        {
            AllFeedbacks all = LoadChecked();
            string dir = NewDir();
            // A stale file left in the report folder must be gone after Report.
            File.WriteAllText(Path.Combine(dir, "old.txt"), "stale");
            // A deselected lab gets no report file at all; only NAPOLI and NO_LAB are written.
            all.laboratories.Single(l => l.laboratory == AllFeedbacks.lab.LYON).IsSelected = false;

            all.Report(new DirectoryInfo(dir));

            Assert.Equal(new[] { "NAPOLI.txt", "NO_LAB.txt" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(s => s));
            string[] napoli = File.ReadAllLines(Path.Combine(dir, "NAPOLI.txt"));
            // The first line gives the source and the load timestamp in dd-MMM-yyyy HH:mm:ss form.
            Assert.Equal("Feedbacks data taken from CENTRAL_DB on the 05-Mar-2011 14:30:15.", napoli[0]);
            Assert.Contains("*******************************************RUN 2011******************************************", napoli);
            Assert.Contains("***************************************NO EVENT NUMBER***************************************", napoli);
            Assert.Contains("Brick: 1\tEvent: 11000012345\t Reconstruction: 6000000000000123", napoli);
            Assert.Contains("\tERROR: SEG_TRACKTYPE_WRONG Segment Plate: 55 of track 2       Possible Segment TRACKTYPE values are:  B - basetrack  U - top microtrack  D - bottom microtrack", napoli);
            Assert.Contains("\tWARNING: VTX_OUT_OF_BRICK Vertex: 2       Vertex could be out of brick", napoli);
            // Exactly CC's four findings appear as tab-indented ERROR or WARNING lines.
            Assert.Equal(4, napoli.Count(l => l.StartsWith("\tERROR") || l.StartsWith("\tWARNING")));
            Assert.Contains("\tName: Check_Trk_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX    Error: TRK_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX_FOUND    Error Level: WARNING    Description: Check if low momentum tracks are attached to primary vertex", napoli);
            Assert.Contains("\tName: Check_Trk_PRIMARYVERTEXTRACK_FLAG    Error: TRK_PRIMARYVERTEXTRACK_FLAG_WRONG    Error Level: WARNING    Description: Check if RMSSLOPEL and RMSSLOPET are both smaller than 0.02 for primaryvertextrack flagged tracks", napoli);
            // The check list is written into each lab report, and 37 of its lines are expected to
            // begin with a tab and "Name: ".
            Assert.Equal(37, napoli.Count(l => l.StartsWith("\tName: ")));

            string[] user = File.ReadAllLines(Path.Combine(dir, "NO_LAB.txt"));
            // An event without a parsed brick and event number is listed by its file name.
            Assert.Contains(USER, user);
            Assert.Contains("\tWARNING: EVE_NO_EVENT_NUMBER        No Event Number", user);
        }

        [Fact]
        public void SummaryTablesJoinTheColumnsWithNumericFlags()
        {
            AllFeedbacks all = LoadChecked();
            string cwd = Directory.GetCurrentDirectory();
            string dir = NewDir();
            // WriteSummary writes to ./summary under the current directory. The test moves into a
            // fresh folder and moves back in finally, even if writing throws. This process-wide
            // change is one reason parallel runs are off.
            Directory.SetCurrentDirectory(dir);
            try
            {
                all.WriteSummary();
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }

            string sum = Path.Combine(dir, "summary");
            Assert.Equal(new[] { "events.txt", "segments.txt", "tracks.txt", "vertices.txt" }, Directory.GetFiles(sum).Select(Path.GetFileName).OrderBy(s => s));
            string[] events = File.ReadAllLines(Path.Combine(sum, "events.txt"));
            // Each row ends with a space. The fourth field is 1 for the CC file, 0 for the NC file
            // and -1 for the unpatterned file.
            Assert.Equal(new[] { "-1 -1 -1 -1 -1 ", "1 11000012345 6000000000000123 1 3 ", "2 12000000042 2000000000000007 0 4 " }, events.OrderBy(s => s));
            string ev = "1 11000012345 6000000000000123 1 3 ";
            string vtx1 = "1 61000.5 52000 -40000 1 0 0 2 0 0 ";
            // A vertex row starts with its event's columns; a track row adds its vertex's columns,
            // and a segment row adds its track's columns.
            Assert.Contains(ev + vtx1, File.ReadAllLines(Path.Combine(sum, "vertices.txt")));
            string trk2 = "2 1 2 61000.5 52000 -40000 0.1 -0.2 2 3 1.2 1 1.5 0 2 0 1 0 0 2 1 1 0.01 0.01 0 0 1 ";
            string[] tracks = File.ReadAllLines(Path.Combine(sum, "tracks.txt"));
            Assert.Equal(6, tracks.Length);
            Assert.Contains(ev + vtx1 + trk2, tracks);
            // A track without a vertex fills the ten vertex columns with -1.
            Assert.Contains(ev + "-1 -1 -1 -1 -1 -1 -1 -1 -1 -1 4 -1 -1 62000 53000 -35000 0.05 0.05 15 -1 3 2 4 0 3 0 0 1 1 1 1 1 0.01 0.01 0 0 1 ", tracks);
            string[] segs = File.ReadAllLines(Path.Combine(sum, "segments.txt"));
            Assert.Equal(5, segs.Length);
            // This is the segment row for track 2's plate 55, prefixed by its event, vertex and
            // track columns.
            Assert.Contains(ev + vtx1 + trk2 + "55 61100 51900 -39000 0.1 -0.2 -1 0 20 ", segs);
        }

        [Fact]
        public void WriteGivesBackAFileThatReadsToTheSameEvent()
        {
            Event e = new Event(Path.Combine(Data, CC));
            string path = Path.Combine(NewDir(), CC);

            e.Write(path);

            // Writing an unchanged event must reproduce its source file line for line, and a
            // second read-and-write pass must do the same.
            Assert.Equal(File.ReadAllLines(Path.Combine(Data, CC)), File.ReadAllLines(path));
            Event back = new Event(path);
            string again = path + ".again";
            back.Write(again);
            Assert.Equal(File.ReadAllLines(path), File.ReadAllLines(again));
            // Segment counts and the links from tracks to vertices survive the round trip; the
            // three tracks with segments keep 1, 2 and 1.
            Assert.Equal(new[] { 1, 2, 1 }, back.tracks.Where(t => t.segs.Count > 0).Select(t => t.segs.Count));
            Assert.Same(back.vertices[1], back.tracks[1].DownVtx);
        }
    }
}
