/*
 * Pins down each check rule, the line classifier, file-name parsing, and the ConvertRun,
 * ConvertLab and GetWrongElement helpers with table-driven cases. A check case writes one feedback
 * file into a fresh folder, loads and checks it, and counts the errors whose written form begins
 * with the expected "LEVEL: TYPE". Rows that expect 0 often sit beside rows that expect 1, marking
 * the two sides of a rule's boundary.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LibFeedback;
using Xunit;

namespace LibFeedback.Tests
{
    /// <summary>
    /// The rules the jobs rest on. Each check row loads one feedback file built from a clean vertex,
    /// track and segment line with some fields changed ("index=value"), and counts one kind of error.
    /// </summary>
    public class RuleTests
    {
        const string CC = JobTests.CC;
        const string NC = JobTests.NC;
        /// <summary>
        /// These baseline lines raise no error together. A change index is zero-based into the
        /// space-split text, so "4=N" sets the fifth VTX field.
        /// </summary>
        const string VTX = "1 61000 52000 -40000 Y N N 1 0 N";
        const string TRK = "1 1 -1 61000 52000 -40000 0.01 0.02 1.5 -1 12.5 10 15 N MUON Y MIP N 0 1 0.5 0.5 0.005 0.005 0 0 PRIMARY";
        const string SEG = "56 61050 52050 -38700 0.01 0.02 B A 25";

        // "-" gives no line; "a|b" gives one line for each part.
        static IEnumerable<string> Lines(string basis, string changes)
        {
            // Passing "-" lets a case build a file with no vertex line at all.
            if (changes == "-")
                return new string[0];
            return changes.Split('|').Select(part =>
            {
                // The basis is split again for every part, so one line's changes never reach the
                // next. For example, Lines(VTX, "|0=2") yields VTX unchanged and then VTX with
                // field 0 set to 2.
                string[] fields = basis.Split(' ');
                // An empty change string gives one unchanged line, because Split('|') yields one
                // empty part and RemoveEmptyEntries leaves it with no changes.
                foreach (string change in part.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                    fields[int.Parse(change.Split('=')[0])] = change.Split('=')[1];
                return string.Join(" ", fields);
            });
        }

        static List<Error> Errors(string name, string vtx, string trk, string seg)
        {
            string dir = JobTests.NewDir();
            List<string> lines = Lines(VTX, vtx).ToList();
            foreach (string t in Lines(TRK, trk))
                lines.Add(t + "\n" + string.Join("\n", Lines(SEG, seg)));
            File.WriteAllLines(Path.Combine(dir, name), lines);
            AllFeedbacks all = JobTests.Load(dir);
            all.Check();
            // The folder holds only this file, so events[0] is the event under test.
            return all.events[0].errors;
        }

        static void AssertCount(int n, string kind, List<Error> errors)
        {
            // Error.Write is expected to put a space after the kind. Matching "KIND " then keeps a
            // kind that is a prefix of a longer kind from being counted twice.
            Assert.Equal(n, errors.Count(e => e.Write().StartsWith(kind + " ")));
        }

        [Fact]
        public void ACleanEventHasNoErrors()
        {
            Assert.Empty(Errors(CC, "", "", ""));
        }

        [Theory]
        [InlineData("6=X", "ERROR: SEG_TRACKTYPE_WRONG", 1)]
        [InlineData("7=Q", "ERROR: SEG_TRACKMODE_WRONG", 1)]
        [InlineData("8=30", "ERROR: SEG_GRAINS_WRONG", 0)]
        [InlineData("8=31", "ERROR: SEG_GRAINS_WRONG", 1)]
        [InlineData("8=-1", "ERROR: SEG_GRAINS_WRONG", 1)]
        [InlineData("8=0", "ERROR: SEG_TRACKMODE_GRAINS_WRONG", 1)]
        [InlineData("8=0 7=M", "ERROR: SEG_TRACKMODE_GRAINS_WRONG", 0)]
        [InlineData("7=M", "ERROR: SEG_GRAINS_TRACKMODE_WRONG", 1)]
        [InlineData("7=M 8=-1", "ERROR: SEG_GRAINS_TRACKMODE_WRONG", 0)]
        public void SegmentRules(string seg, string kind, int n)
        {
            // Grains of 30 pass, and 31 or -1 fail. Setting grains to 0 clashes with the baseline
            // mode A unless the mode is M, and mode M clashes with the baseline 25 grains unless
            // grains are -1.
            AssertCount(n, kind, Errors(CC, "", "", seg));
        }

        [Theory]
        [InlineData("13=y", "", "ERROR: TRK_MANUAL_WRONG", 1)]
        [InlineData("14=PION", "", "ERROR: TRK_PARTICLE_WRONG", 1)]
        [InlineData("14=null", "", "ERROR: TRK_PARTICLE_WRONG", 0)]
        [InlineData("15=n", "", "ERROR: TRK_SCANBACK_WRONG", 1)]
        [InlineData("16=WHITE", "", "ERROR: TRK_DARKNESS_WRONG", 1)]
        [InlineData("17=OUT", "", "ERROR: TRK_OUTOFBRICK_WRONG", 1)]
        [InlineData("18=57", "", "ERROR: TRK_LASTPLATE_WRONG", 0)]
        [InlineData("18=58", "", "ERROR: TRK_LASTPLATE_WRONG", 1)]
        [InlineData("18=-1", "", "ERROR: TRK_LASTPLATE_WRONG", 1)]
        [InlineData("19=2", "", "ERROR: TRK_N_SEGMENTS_WRONG", 1)]
        [InlineData("26=SF", "", "ERROR: TRK_DECAYSEARCH_WRONG", 1)]
        [InlineData("17=EDGE_OUT 26=SF", "", "ERROR: TRK_DECAYSEARCH_WRONG", 0)]
        [InlineData("26=LOWP 22=0.019 23=0.019", "", "WARNING: TRK_LOWMOMENTUM_FLAG_WRONG", 1)]
        [InlineData("26=LOWP 22=0.02 23=0.02", "", "WARNING: TRK_LOWMOMENTUM_FLAG_WRONG", 1)]
        [InlineData("26=LOWP 22=0.019 23=0.021", "", "WARNING: TRK_LOWMOMENTUM_FLAG_WRONG", 0)]
        [InlineData("26=LOWP 22=0.019 23=-1", "", "WARNING: TRK_LOWMOMENTUM_FLAG_WRONG", 0)]
        [InlineData("26=LOWP", "7=3", "WARNING: TRK_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX_FOUND", 1)]
        [InlineData("26=LOWP", "7=2", "WARNING: TRK_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX_FOUND", 0)]
        [InlineData("26=LOWP", "4=N 7=3", "WARNING: TRK_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX_FOUND", 0)]
        [InlineData("22=0.021", "", "WARNING: TRK_PRIMARYVERTEXTRACK_FLAG_WRONG", 1)]
        [InlineData("23=0.021", "", "WARNING: TRK_PRIMARYVERTEXTRACK_FLAG_WRONG", 1)]
        [InlineData("22=0.020 23=0.020", "", "WARNING: TRK_PRIMARYVERTEXTRACK_FLAG_WRONG", 0)]
        [InlineData("22=0.021 26=SF_DONE", "", "WARNING: TRK_PRIMARYVERTEXTRACK_FLAG_WRONG", 0)]
        [InlineData("", "4=N", "WARNING: TRK_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX_FOUND", 1)]
        [InlineData("1=-1", "4=N", "WARNING: TRK_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX_FOUND", 0)]
        [InlineData("26=E+E-", "", "WARNING: TRK_EPAIR_ATTACHED_TO_PRIMARYVERTEX_FOUND", 1)]
        [InlineData("26=E+E-", "4=N", "WARNING: TRK_EPAIR_ATTACHED_TO_PRIMARYVERTEX_FOUND", 0)]
        [InlineData("21=5.1", "", "WARNING: TRK_SUSPECT_R_FOUND", 1)]
        [InlineData("20=5 21=5", "", "WARNING: TRK_SUSPECT_R_FOUND", 0)]
        [InlineData("8=10.1", "", "WARNING: TRK_SUSPECT_IP_FOUND", 1)]
        [InlineData("8=10 9=10", "", "WARNING: TRK_SUSPECT_IP_FOUND", 0)]
        public void TrackRules(string trk, string vtx, string kind, int n)
        {
            // Last plate 57 passes, and 58 or -1 fail. Fields 22 and 23 at 0.020 pass the
            // primary-track rule, and 0.021 in either fails it. The LOWP flag is questioned when
            // both fields are 0.02 or less, but not when either is 0.021 or -1. Vertex field 4 set
            // to N silences the primary-vertex warnings.
            AssertCount(n, kind, Errors(CC, vtx, trk, ""));
        }

        [Theory]
        [InlineData("4=y", "ERROR: VTX_ISPRIMARY_WRONG", 1)]
        [InlineData("5=y", "ERROR: VTX_ISCHARM_WRONG", 1)]
        [InlineData("6=y", "ERROR: VTX_ISTAU_WRONG", 1)]
        [InlineData("9=Y", "ERROR: VTX_OUTOFBRICK_WRONG", 1)]
        [InlineData("9=DEAD_MATERIAL", "ERROR: VTX_OUTOFBRICK_WRONG", 0)]
        [InlineData("8=1", "ERROR: VTX_N_UPTRACKS_WRONG", 1)]
        [InlineData("7=2", "ERROR: VTX_N_DOWNTRACKS_WRONG", 1)]
        [InlineData("8=1", "WARNING: VTX_PRIMARY_UP_TRACKS", 1)]
        [InlineData("4=N 8=1", "WARNING: VTX_PRIMARY_UP_TRACKS", 0)]
        [InlineData("7=0", "WARNING: VTX_NO_TRACKS", 1)]
        [InlineData("1=130000", "WARNING: VTX_OUT_OF_BRICK", 1)]
        [InlineData("3=-80000", "WARNING: VTX_OUT_OF_BRICK", 1)]
        [InlineData("1=135000", "WARNING: VTX_OUT_OF_BRICK", 0)]
        [InlineData("1=135000", "ERROR: VTX_VERY_OUT_OF_BRICK", 0)]
        [InlineData("1=135001", "ERROR: VTX_VERY_OUT_OF_BRICK", 1)]
        [InlineData("2=-10001", "ERROR: VTX_VERY_OUT_OF_BRICK", 1)]
        public void VertexRules(string vtx, string kind, int n)
        {
            // Field 1 at 135001 or field 2 at -10001 puts a vertex very out of brick, and 130000
            // on field 1 raises only the milder warning.
            AssertCount(n, kind, Errors(CC, vtx, "", ""));
        }

        [Theory]
        [InlineData(CC, "", "14=ELECTRON", "WARNING: EVE_CC_NO_MUON_FOUND", 1)]
        [InlineData(NC, "", "14=ELECTRON", "WARNING: EVE_CC_NO_MUON_FOUND", 0)]
        [InlineData(CC, "", "|0=2", "WARNING: EVE_TOO_MANY_MOUNS_FOUND", 2)]
        [InlineData(NC, "", "", "WARNING: EVE_NC_MUON_FOUND", 1)]
        [InlineData(CC, "|0=2", "", "ERROR: EVE_TOO_MANY_PRIMARY_VERTEX_FOUND", 2)]
        [InlineData(CC, "4=N", "", "ERROR: EVE_PRIMARY_VERTEX_EXPECTED", 1)]
        [InlineData(CC, "-", "1=-1", "ERROR: EVE_VERTEX_EXPECTED", 1)]
        [InlineData(CC, "-", "1=-1 17=PASSING_THROUGH", "ERROR: EVE_VERTEX_EXPECTED", 0)]
        [InlineData(CC, "-", "1=-1 17=EDGE_OUT", "ERROR: EVE_VERTEX_EXPECTED", 0)]
        [InlineData("user.feedback", "", "", "WARNING: EVE_NO_EVENT_NUMBER", 1)]
        [InlineData("brick1_event0_reco6000000000000123_typeCC_date05-Mar-11_version3.feedback", "", "", "WARNING: EVE_NO_EVENT_NUMBER", 1)]
        public void EventRules(string name, string vtx, string trk, string kind, int n)
        {
            // A count of 2 with two muon tracks or two primary vertices shows these kinds are
            // reported once for each object, not once per event. An event number of 0 in the name
            // counts as having no event number.
            AssertCount(n, kind, Errors(name, vtx, trk, ""));
        }

        [Theory]
        [InlineData("1 2 3 4 5 6 7 8 9", 0, Line.Line_Type.Segment)]
        [InlineData("1\t2  3 4 5 6 7 8 9 10", 0, Line.Line_Type.Vertex)]
        [InlineData(TRK, 0, Line.Line_Type.Track)]
        [InlineData("1 2 3 4 5 6 7 8", 0, Line.Line_Type.Wrong)]
        [InlineData("   ", 0, Line.Line_Type.Wrong)]
        [InlineData("END", -1, Line.Line_Type.End)]
        [InlineData("END", 4, Line.Line_Type.Wrong)]
        public void LineTypeFollowsTheFieldCount(string text, int number, Line.Line_Type type)
        {
            // Splitting treats tabs and repeated spaces as one separator. Nine fields make a
            // segment, ten a vertex, and TRK's 27 a track; other counts and a blank line are
            // Wrong, and END is End only with number -1.
            Assert.Equal(type, new Line(number, text).Type);
        }

        [Theory]
        [InlineData("brick7_event9000000001_reco13000000000000001_typeNC_date01-Feb-09_version2.feedback", 7, AllFeedbacks.lab.PADOVA, 2009, Event.type.NC, 2, false)]
        [InlineData("brick7_event5_reco1_typeXX_date01-Feb-09_version2.feedback", 7, AllFeedbacks.lab.NO_LAB, 2008, Event.type.UNKNOWN, 2, false)]
        [InlineData("brick7_event5_reco1_typeCC_date01-02-09_version2.feedback", -1, AllFeedbacks.lab.NO_LAB, -1, Event.type.UNKNOWN, -1, true)]
        [InlineData("notes.feedback", -1, AllFeedbacks.lab.NO_LAB, -1, Event.type.UNKNOWN, -1, true)]
        public void FileNameGivesTheEventOrFallsBack(string name, int brick, AllFeedbacks.lab lab, int run, Event.type type, long version, bool usernameformat)
        {
            string path = Path.Combine(JobTests.NewDir(), name);
            File.WriteAllText(path, "");
            Event e = new Event(path);
            Assert.Equal(new object[] { brick, lab, run, type, version, usernameformat },
                new object[] { e.brick_number, e.laboratory, e.run, e.interaction_type, e.version, e.usernameformat });
        }

        [Theory]
        [InlineData(0, -1)]
        [InlineData(-1, -1)]
        [InlineData(999999999, 2008)]
        [InlineData(11000012345, 2011)]
        public void ConvertRunTakesTheYearFromTheEventNumber(long event_number, int run)
        {
            // Event numbers of zero or below give run -1.
            Assert.Equal(run, Event.ConvertRun(event_number));
        }

        [Theory]
        [InlineData(6000000000000123, AllFeedbacks.lab.NAPOLI)]
        [InlineData(81000000000000000, AllFeedbacks.lab.CENTRAL_DB_ITALY)]
        [InlineData(8000000000000000, AllFeedbacks.lab.NO_LAB)]
        public void ConvertLabTakesTheLabFromTheReconstruction(long reconstruction, AllFeedbacks.lab lab)
        {
            // A reconstruction number that the lab mapping does not match gives NO_LAB.
            Assert.Equal(lab, Event.ConvertLab(reconstruction));
        }

        [Theory]
        [InlineData(3, 2, 10, "Vertex: 3")]
        [InlineData(-1, 2, 10, "Segment Plate: 10 of track 2")]
        [InlineData(-1, 2, -1, "Track: 2")]
        [InlineData(-1, -1, -1, "")]
        public void GetWrongElementNamesTheFirstIdSet(int vtx, int trk, int seg, string element)
        {
            // The element is named by the first id that is set, checking vertex, then segment with
            // its track, then track. All -1 gives an empty string, and a null event is accepted
            // here.
            Assert.Equal(element, new Error(null, Error.error_type.VTX_NO_TRACKS, Error.error_level.WARNING, vtx, trk, seg).GetWrongElement());
        }
    }
}
