/*
 * Validation rules for parsed feedback data, plus two model classes. Each Check_ class sets its
 * error type, level (WARNING or ERROR) and name in its constructor. Its check method inspects one
 * Track, Vertex or Event and returns a new list of Error objects anchored to the Line where the
 * problem lies; the list is empty when the rule holds. GetDescription supplies the human-readable
 * text for the rule. Run collects the Events of one run and sorts them into Lab groups as they are
 * added. Segment parses one tokenised line into plate, position, slope, type, mode and grain
 * fields, and writes them back either as a full line or as a numeric-coded summary fragment.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace LibFeedback
{
    // CHECKS ON TRACK
    public class Check_Trk_PRIMARYVERTEXTRACK_FLAG : Check_Trk
    {
        /// <summary>
        /// The constructor fills the three fields every check sets: error type, level and name
        /// string. The level chosen here is what ends up in each Error the check builds.
        /// </summary>
        public Check_Trk_PRIMARYVERTEXTRACK_FLAG() { this.er_tp = Error.error_type.TRK_PRIMARYVERTEXTRACK_FLAG_WRONG; this.er_lv = Error.error_level.WARNING; this.name = "Check_Trk_PRIMARYVERTEXTRACK_FLAG"; }
        /// <summary>
        /// Flags a track only when DECAYSEARCH is exactly "PRIMARY" and either RMS slope exceeds
        /// 0.020; a value of exactly 0.020 passes. Example: RMSSLOPEL 0.015 with RMSSLOPET 0.025
        /// gives one warning, since one axis over the limit is enough.
        /// </summary>
        public override List<Error> check(Track trk)
        {
            // A fresh list is built per call, so an empty result means the track passed and
            // callers can merge results from many checks.
            List<Error> errs = new List<Error>();
            if (trk.DECAYSEARCH == "PRIMARY" && (trk.RMSSLOPEL > 0.020 || trk.RMSSLOPET > 0.020))
            {
                // Track-level errors carry the track ID as the fifth argument and -1 in the vertex
                // and last id slots, and are anchored to the track's own Line.
                errs.Add(new Error(trk.line, this.er_tp, this.er_lv, -1, trk.ID, -1));
            }
            return errs;
        }
        public override string GetDescription() { return "Check if RMSSLOPEL and RMSSLOPET are both smaller than 0.02 for primaryvertextrack flagged tracks"; }
    }
    public class Check_Trk_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX : Check_Trk
    {
        public Check_Trk_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX() { this.er_tp = Error.error_type.TRK_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX_FOUND; this.er_lv = Error.error_level.WARNING; this.name = "Check_Trk_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX"; }
        /// <summary>
        /// Tracks with no upstream vertex (UpVtx null) are skipped, so an unattached "PRIMARY"
        /// track gives no error here. The null test must stay before the ISPRIMARY read to avoid a
        /// NullReferenceException.
        /// </summary>
        public override List<Error> check(Track trk)
        {
            List<Error> errs = new List<Error>();
            if (trk.UpVtx != null)
            {
                // Any ISPRIMARY other than exactly "Y" counts as not primary, including "N",
                // lower-case "y" or an unexpected token.
                if (trk.DECAYSEARCH == "PRIMARY" && trk.UpVtx.ISPRIMARY != "Y")
                {
                    errs.Add(new Error(trk.line, this.er_tp, this.er_lv, -1, trk.ID, -1));
                }
            }
            return errs;
        }
        public override string GetDescription() { return "Check if primaryvertextrack is attached to primary vertex"; }
    }
    public class Check_Trk_EPAIR_ATTACHED_TO_PRIMARYVERTEX : Check_Trk
    {
        public Check_Trk_EPAIR_ATTACHED_TO_PRIMARYVERTEX() { this.er_tp = Error.error_type.TRK_EPAIR_ATTACHED_TO_PRIMARYVERTEX_FOUND; this.er_lv = Error.error_level.WARNING; this.name = "Check_Trk_EPAIR_ATTACHED_TO_PRIMARYVERTEX"; }
        /// <summary>
        /// Mirror of the check above: a track tagged "E+E-" whose upstream vertex is marked primary
        /// gives a warning, and a null UpVtx again means there is nothing to check.
        /// </summary>
        public override List<Error> check(Track trk)
        {
            List<Error> errs = new List<Error>();
            if (trk.UpVtx != null)
            {
                if (trk.DECAYSEARCH == "E+E-" && trk.UpVtx.ISPRIMARY == "Y")
                {
                    errs.Add(new Error(trk.line, this.er_tp, this.er_lv, -1, trk.ID, -1));
                }
            }
            return errs;
        }
        public override string GetDescription() { return "Check if e-pair tracks are attached to primary vertex"; }
    }
    public class Check_Trk_RSLOPE : Check_Trk
    {
        public Check_Trk_RSLOPE() { this.er_tp = Error.error_type.TRK_SUSPECT_R_FOUND; this.er_lv = Error.error_level.WARNING; this.name = "Check_Trk_RSLOPE"; }
        /// <summary>
        /// Either residual slope over 5 is enough, and only "PRIMARY" tracks are tested; exactly 5
        /// passes. Example: RSLOPEL 6 and RSLOPET 1 on a PRIMARY track give a warning, while the
        /// same values on a track with another DECAYSEARCH give none.
        /// </summary>
        public override List<Error> check(Track trk)
        {
            List<Error> errs = new List<Error>();
            if ((trk.RSLOPEL > 5 || trk.RSLOPET > 5) && trk.DECAYSEARCH == "PRIMARY")
            {
                errs.Add(new Error(trk.line, this.er_tp, this.er_lv, -1, trk.ID, -1));
            }
            return errs;
        }
        public override string GetDescription() { return "Check if primaryvertextrack has RSLOPET or RSLOPEL larger than 5"; }
    }
    public class Check_Trk_IP : Check_Trk
    {
        public Check_Trk_IP() { this.er_tp = Error.error_type.TRK_SUSPECT_IP_FOUND; this.er_lv = Error.error_level.WARNING; this.name = "Check_Trk_IP"; }
        /// <summary>
        /// UPIP and DOWNIP are tested separately with a strict &gt; 10, so one large impact
        /// parameter on a PRIMARY track is enough for a warning.
        /// </summary>
        public override List<Error> check(Track trk)
        {
            List<Error> errs = new List<Error>();
            if ((trk.UPIP > 10 || trk.DOWNIP > 10) && trk.DECAYSEARCH == "PRIMARY")
            {
                errs.Add(new Error(trk.line, this.er_tp, this.er_lv, -1, trk.ID, -1));
            }
            return errs;
        }
        public override string GetDescription() { return "Check if primaryvertextrack IP is larger than 10 micron"; }
    }
    // CHECKS ON VERTEX
    public class Check_Vtx_PRIMARY : Check_Vtx
    {
        public Check_Vtx_PRIMARY() { this.er_tp = Error.error_type.VTX_PRIMARY_UP_TRACKS; this.er_lv = Error.error_level.WARNING; this.name = "Check_Vtx_PRIMARY"; }
        /// <summary>
        /// Per-vertex checks return at most one Error. It carries the vertex ID as the fourth
        /// argument and -1 in the other id slots, anchored to the vertex's Line.
        /// </summary>
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            // Uses the declared NUP count, not up_tracks, so a primary vertex with NUP 0 passes
            // even if tracks are linked upstream; Check_Vtx_N_UPTRACKS reports that kind of
            // mismatch.
            if (vtx.ISPRIMARY == "Y" && vtx.NUP != 0)
            {
                Error err = new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1);
                errs.Add(err);
            }
            return errs;
        }
        public override string GetDescription() { return "Check if primary vertex has upstream tracks"; }
    }
    public class Check_Vtx_N_UPTRACKS : Check_Vtx
    {
        public Check_Vtx_N_UPTRACKS() { this.er_tp = Error.error_type.VTX_N_UPTRACKS_WRONG; this.er_lv = Error.error_level.ERROR; this.name = "Check_Vtx_N_UPTRACKS"; }
        /// <summary>
        /// Compares the NUP value read for the vertex with the number of tracks actually linked in
        /// up_tracks. Example: NUP 2 with one linked track gives an ERROR. up_tracks is
        /// dereferenced, so it must not be null.
        /// </summary>
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            if (!(vtx.NUP == vtx.up_tracks.Count))
            {
                Error err = new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1);
                errs.Add(err);
            }
            return errs;
        }
        public override string GetDescription() { return "Check if vertex NUP value is consistent with the number of upstream tracks of the vertex"; }
    }
    public class Check_Vtx_N_DOWNTRACKS : Check_Vtx
    {
        public Check_Vtx_N_DOWNTRACKS() { this.er_tp = Error.error_type.VTX_N_DOWNTRACKS_WRONG; this.er_lv = Error.error_level.ERROR; this.name = "Check_Vtx_N_DOWNTRACKS"; }
        /// <summary>
        /// Same comparison on the downstream side: NDOWN against down_tracks.Count, with one ERROR
        /// on any difference.
        /// </summary>
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            if (!(vtx.NDOWN == vtx.down_tracks.Count))
            {
                Error err = new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1);
                errs.Add(err);
            }
            return errs;
        }
        public override string GetDescription() { return "Check if vertex NDOWN value is consistent with the number of downstream tracks of the vertex"; }
    }
    public class Check_Vtx_ISPRIMARY : Check_Vtx
    {
        public Check_Vtx_ISPRIMARY() { this.er_tp = Error.error_type.VTX_ISPRIMARY_WRONG; this.er_lv = Error.error_level.ERROR; this.name = "Check_Vtx_ISPRIMARY"; }
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            // String equality here is ordinal and case-sensitive, so only "Y" and "N" pass; "y",
            // "YES" or null all produce an ERROR.
            if (vtx.ISPRIMARY != "Y" && vtx.ISPRIMARY != "N")
            {
                Error err = new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1);
                errs.Add(err);
            }
            return errs;
        }
        public override string GetDescription() { return "Check if vertex ISPRIMARY value is allowed"; }
    }
    public class Check_Vtx_ISTAU : Check_Vtx
    {
        public Check_Vtx_ISTAU() { this.er_tp = Error.error_type.VTX_ISTAU_WRONG; this.er_lv = Error.error_level.ERROR; this.name = "Check_Vtx_ISTAU"; }
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            // Same two-value rule as for ISPRIMARY, applied to ISTAU.
            if (vtx.ISTAU != "Y" && vtx.ISTAU != "N")
            {
                Error err = new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1);
                errs.Add(err);
            }
            return errs;
        }
        public override string GetDescription() { return "Check if vertex ISTAU value is allowed"; }
    }
    public class Check_Vtx_ISCHARM : Check_Vtx
    {
        public Check_Vtx_ISCHARM() { this.er_tp = Error.error_type.VTX_ISCHARM_WRONG; this.er_lv = Error.error_level.ERROR; this.name = "Check_Vtx_ISCHARM"; }
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            // Same two-value rule again, applied to ISCHARM.
            if (vtx.ISCHARM != "Y" && vtx.ISCHARM != "N")
            {
                Error err = new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1);
                errs.Add(err);
            }
            return errs;
        }
        public override string GetDescription() { return "Check if vertex ISCHARM value is allowed"; }
    }
    public class Check_Vtx_OUTOFBRICK : Check_Vtx
    {
        public Check_Vtx_OUTOFBRICK() { this.er_tp = Error.error_type.VTX_OUTOFBRICK_WRONG; this.er_lv = Error.error_level.ERROR; this.name = "Check_Vtx_OUTOFBRICK"; }
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            // For vertices the only accepted OUTOFBRICK values are "DEAD_MATERIAL" and "N". Track
            // values such as "EDGE_OUT", read in Check_Eve_Vertex_Presence, would fail here.
            if (vtx.OUTOFBRICK != "DEAD_MATERIAL" && vtx.OUTOFBRICK != "N")
            {
                Error err = new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1);
                errs.Add(err);
            }
            return errs;
        }
        public override string GetDescription() { return "Check if vertex OUTOFBRICK value is allowed"; }
    }
    public class Check_Vtx_Out_of_brick : Check_Vtx
    {
        public Check_Vtx_Out_of_brick() { this.er_tp = Error.error_type.VTX_OUT_OF_BRICK; this.er_lv = Error.error_level.WARNING; this.name = "Check_Vtx_Out_of_brick"; }
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            // The bounds imply a nominal box of x 0..125000, y 0..99500 and z -73000..0, and each
            // clause tests a band 10000 wide just outside one face. Example: POSX 130000 falls in
            // a band and warns, while POSX 140000 does not and is left to
            // Check_Vtx_Very_Out_of_brick. Bounds are strict, so a value exactly on 0, 125000 or
            // 135000 matches no band. A vertex in one band and far out on another axis gets both
            // this warning and that error.
            if ((vtx.POSX > 125000 && vtx.POSX < 135000) || (vtx.POSX < 0 && vtx.POSX > -10000) || (vtx.POSY > 99500 && vtx.POSY < 109500) || (vtx.POSY < 0 && vtx.POSY > -10000) || (vtx.POSZ > -83000 && vtx.POSZ < -73000) || (vtx.POSZ > 0 && vtx.POSZ < 10000))
            {
                errs.Add(new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1));
            }
            return errs;
        }
        public override string GetDescription() { return "Check if the vertex is out of nominal volume of brick and the distance is smaller than 1 cm"; }
    }
    public class Check_Vtx_Very_Out_of_brick : Check_Vtx
    {
        public Check_Vtx_Very_Out_of_brick() { this.er_tp = Error.error_type.VTX_VERY_OUT_OF_BRICK; this.er_lv = Error.error_level.ERROR; this.name = "Check_Vtx_Very_Out_of_brick"; }
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            // Counterpart of the band test: any coordinate beyond the 10000 margin on any side
            // gives an ERROR. Example: POSZ -90000 is below -83000 and fails, while POSZ -80000
            // only triggers the warning above.
            if (vtx.POSX > 135000 || vtx.POSX < -10000 || vtx.POSY > 109500 || vtx.POSY < -10000 || vtx.POSZ < -83000 || vtx.POSZ > 10000)
            {
                errs.Add(new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1));
            }
            return errs;
        }
        public override string GetDescription() { return "Check if the vertex is out of nominal volume of brick and the distance is larger than 1 cm"; }
    }
    // CHECKS ON EVENT
    public class Check_Eve_Vertex_Presence : Check_Eve
    {
        public Check_Eve_Vertex_Presence() { this.er_tp = Error.error_type.EVE_VERTEX_EXPECTED; this.er_lv = Error.error_level.ERROR; this.name = "Check_Eve_Vertex_Presence"; }
        /// <summary>
        /// Only an event with no vertices at all is examined. A single track with OUTOFBRICK
        /// "PASSING_THROUGH" or "EDGE_OUT" is taken to account for the missing vertex and
        /// suppresses the error.
        /// </summary>
        public override List<Error> check(Event eve)
        {
            List<Error> errs = new List<Error>();
            if (eve.vertices.Count == 0)
            {
                bool edge_out = false;
                bool passing_through = false;
                // The two flags are only read together after the loop, so which one a track sets
                // makes no difference to the outcome.
                foreach (Track tr in eve.tracks)
                {
                    if (tr.OUTOFBRICK == "PASSING_THROUGH") { passing_through = true; }
                    else if (tr.OUTOFBRICK == "EDGE_OUT") { edge_out = true; };
                }
                if (!edge_out && !passing_through)
                {
                    // With no vertex or track line to point at, the error is anchored to the line
                    // returned by eve.feedback.GetLineN(0), with every id slot at -1.
                    Error err = new Error(eve.feedback.GetLineN(0), this.er_tp, this.er_lv, -1, -1, -1);
                    errs.Add(err);
                }
            }
            return errs;
        }
        public override string GetDescription() { return "Check the presence of the vertex for feedback with no passing_through or edge_out tracks"; }
    }
    public class Check_Vtx_Vertex_No_Tracks : Check_Vtx
    {
        public Check_Vtx_Vertex_No_Tracks() { this.er_tp = Error.error_type.VTX_NO_TRACKS; this.er_lv = Error.error_level.WARNING; this.name = "Check_Vtx_Vertex_No_Tracks"; }
        /// <summary>
        /// Relies on the declared NDOWN and NUP rather than the linked track lists; a vertex with
        /// both at 0 gets one warning.
        /// </summary>
        public override List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            if (vtx.NDOWN == 0 && vtx.NUP == 0)
            {
                errs.Add(new Error(vtx.line, this.er_tp, this.er_lv, vtx.ID_VERTEX, -1, -1));
            }
            return errs;
        }
        public override string GetDescription() { return "Check if vertex has at least one attached track"; }
    }
    public class Check_Eve_PrimaryVertex_Presence : Check_Eve
    {
        public Check_Eve_PrimaryVertex_Presence() { this.er_tp = Error.error_type.EVE_PRIMARY_VERTEX_EXPECTED; this.er_lv = Error.error_level.ERROR; this.name = "Check_Eve_PrimaryVertex_Presence"; }
        /// <summary>
        /// Events with no vertices are skipped, which keeps vertices[0] below valid; that empty
        /// case is reported by Check_Eve_Vertex_Presence instead.
        /// </summary>
        public override List<Error> check(Event eve)
        {
            List<Error> errs = new List<Error>();
            if (eve.vertices.Count != 0)
            {
                List<Line> primary_lines = new List<Line>();
                foreach (Vertex v in eve.vertices)
                {
                    // Only Lines are collected because the error needs just a location; the number
                    // collected decides the outcome.
                    if (v.ISPRIMARY == "Y") { primary_lines.Add(v.line); }
                }
                if (primary_lines.Count == 0)
                {
                    // With no primary vertex to point at, the error is placed on the first vertex
                    // in the list.
                    Error err = new Error(eve.vertices[0].line, this.er_tp, this.er_lv, -1, -1, -1);
                    errs.Add(err);
                }
            }
            return errs;
        }
        public override string GetDescription() { return "Check the presence of primary vertex for feedback with at least one vertex"; }
    }
    public class Check_Eve_PrimaryVertex_Uniqueness : Check_Eve
    {
        public Check_Eve_PrimaryVertex_Uniqueness() { this.er_tp = Error.error_type.EVE_TOO_MANY_PRIMARY_VERTEX_FOUND; this.er_lv = Error.error_level.ERROR; this.name = "Check_Eve_PrimaryVertex_Uniqueness"; }
        /// <summary>
        /// Gathers every vertex with ISPRIMARY "Y". When there are two or more, it emits one ERROR
        /// per such vertex line so each conflicting entry is marked. Example: three primary
        /// vertices give three errors, and one gives none.
        /// </summary>
        public override List<Error> check(Event eve)
        {
            List<Error> errs = new List<Error>();
            if (eve.vertices.Count != 0)
            {
                List<Line> primary_lines = new List<Line>();
                foreach (Vertex v in eve.vertices)
                {
                    if (v.ISPRIMARY == "Y") { primary_lines.Add(v.line); }
                }
                if (primary_lines.Count > 1)
                {
                    foreach (Line l in primary_lines)
                    {
                        Error err = new Error(l, this.er_tp, this.er_lv, -1, -1, -1);
                        errs.Add(err);
                    }
                }
            }
            return errs;
        }
        public override string GetDescription() { return "Check the uniqueness of primary vertex for feedback with at least on vertex"; }
    }
    public class Check_Eve_CC_Muon_Presence : Check_Eve
    {
        public Check_Eve_CC_Muon_Presence() { this.er_tp = Error.error_type.EVE_CC_NO_MUON_FOUND; this.er_lv = Error.error_level.WARNING; this.name = "Check_Eve_CC_Muon_Presence"; }
        /// <summary>
        /// The tracks.Count guard keeps tracks[0] valid, so an event with no tracks, or of a type
        /// other than CC, produces nothing. A muon is recognised only by the exact PARTICLE string
        /// "MUON".
        /// </summary>
        public override List<Error> check(Event eve)
        {
            List<Error> errs = new List<Error>();
            if (eve.tracks.Count != 0 && eve.interaction_type == Event.type.CC)
            {
                List<Line> muon_lines = new List<Line>();
                foreach (Track t in eve.tracks)
                {
                    if (t.PARTICLE == "MUON") { muon_lines.Add(t.line); }
                }
                if (muon_lines.Count == 0)
                {
                    // The missing-muon warning is pinned to the first track's line, since no muon
                    // line exists to use.
                    Error err = new Error(eve.tracks[0].line, this.er_tp, this.er_lv, -1, -1, -1);
                    errs.Add(err);
                }
            }
            return errs;
        }
        public override string GetDescription() { return "Check the presence of the muon for CC event"; }
    }
    public class Check_Eve_CC_Muon_Uniqueness : Check_Eve
    {
        public Check_Eve_CC_Muon_Uniqueness() { this.er_tp = Error.error_type.EVE_TOO_MANY_MOUNS_FOUND; this.er_lv = Error.error_level.WARNING; this.name = "Check_Eve_CC_Muon_Uniqueness"; }
        /// <summary>
        /// Same muon scan as the presence check. Two or more MUON tracks give one warning per muon
        /// line; for example, two muons give two warnings.
        /// </summary>
        public override List<Error> check(Event eve)
        {
            List<Error> errs = new List<Error>();
            if (eve.tracks.Count != 0 && eve.interaction_type == Event.type.CC)
            {
                List<Line> muon_lines = new List<Line>();
                foreach (Track t in eve.tracks)
                {
                    if (t.PARTICLE == "MUON") { muon_lines.Add(t.line); }
                }
                if (muon_lines.Count > 1)
                {
                    foreach (Line l in muon_lines)
                    {
                        Error err = new Error(l, this.er_tp, this.er_lv, -1, -1, -1);
                        errs.Add(err);
                    }
                }
            }
            return errs;
        }
        public override string GetDescription() { return "Check the presence of only one muon for CC event"; }
    }
    public class Check_Eve_NC_Muon_Absence : Check_Eve
    {
        public Check_Eve_NC_Muon_Absence() { this.er_tp = Error.error_type.EVE_NC_MUON_FOUND; this.er_lv = Error.error_level.WARNING; this.name = "Check_Eve_NC_Muon_Absence"; }
        /// <summary>
        /// For NC events every MUON track is reported, so even a single muon gives one warning on
        /// its own line.
        /// </summary>
        public override List<Error> check(Event eve)
        {
            List<Error> errs = new List<Error>();
            if (eve.tracks.Count != 0 && eve.interaction_type == Event.type.NC)
            {
                List<Line> muon_lines = new List<Line>();
                foreach (Track t in eve.tracks)
                {
                    if (t.PARTICLE == "MUON") { muon_lines.Add(t.line); }
                }
                if (muon_lines.Count != 0)
                {
                    foreach (Line l in muon_lines)
                    {
                        Error err = new Error(l, this.er_tp, this.er_lv, -1, -1, -1);
                        errs.Add(err);
                    }
                }
            }
            return errs;
        }
        public override string GetDescription() { return "Check the absence of the muon for NC event"; }
    }
    public class Check_Eve_No_Event_Number : Check_Eve
    {
        public Check_Eve_No_Event_Number() { this.er_tp = Error.error_type.EVE_NO_EVENT_NUMBER; this.er_lv = Error.error_level.WARNING; this.name = "Check_Eve_No_Event_Number"; }
        public override List<Error> check(Event eve)
        {
            List<Error> errs = new List<Error>();
            // Both -1 and 0 count as a missing event number. The warning is anchored like the
            // vertex-presence error, on the line from GetLineN(0).
            if (eve.event_number == -1 || eve.event_number == 0)
            {
                errs.Add(new Error(eve.feedback.GetLineN(0), this.er_tp, this.er_lv, -1, -1, -1));
            }
            return errs;
        }
        public override string GetDescription() { return "Wrong or null event number"; }
    }
    /// <summary>
    /// Holds the Events of one run number and a per-laboratory grouping in labs; the same Event
    /// object is referenced from both lists.
    /// </summary>
    public class Run
    {
        public int run;
        /// <summary>
        /// Set to true by the constructor; it is separate from the IsSelected flag of each event.
        /// </summary>
        public bool IsSelected;
        public List<Event> events = new List<Event>();
        public List<Lab> labs = new List<Lab>();
        public Run(int r)
        {
            this.run = r;
            this.IsSelected = true;
        }
        /// <summary>
        /// Counts only events whose own IsSelected is set, whatever the run's IsSelected holds.
        /// </summary>
        public int GetNSelectedEvents()
        {
            int n = 0;
            foreach (Event e in this.events)
            {
                if (e.IsSelected) n++;
            }
            return n;
        }
        /// <summary>
        /// Every event is appended to events, then to exactly one Lab: the first whose laboratory
        /// equals ev.laboratory, or a new Lab created for it. The early return prevents a second
        /// Lab for a laboratory already present. Example: adding events from labs A, B, A leaves
        /// three events and two labs, with the first lab holding two.
        /// </summary>
        public void AddRef(ref Event ev)
        {
            this.events.Add(ev);
            foreach (Lab lab in this.labs)
            {
                if (ev.laboratory == lab.laboratory) { lab.AddRef(ref ev); return; };
            }
            Lab newlab = new Lab(ev.laboratory);
            newlab.AddRef(ref ev);
            this.labs.Add(newlab);
        }
    }
    /// <summary>
    /// One line of a track's segment data: parsed from nine tokens and written back in two formats.
    /// </summary>
    public class Segment
    {
        public int ID_PLATE;
        public int GRAINS;
        public string TRACKTYPE;
        public string TRACKMODE;
        public double POSX;
        public double POSY;
        public double POSZ;
        public double SLOPEX;
        public double SLOPEY;
        public Line line;
        /// <summary>
        /// Back-reference to the owning Track, set from the ref argument.
        /// </summary>
        public Track tr;
        /// <summary>
        /// Needs at least nine tokens in line.content, in the order plate, x, y, z, slope x, slope
        /// y, track type, track mode, grains. A non-numeric token in a numeric field makes Convert
        /// throw FormatException, and no Segment is built.
        /// </summary>
        public Segment(Line l, ref Track track)
        {
            this.line = l;
            this.tr = track;
            // Parsing doubles with en-US fixes '.' as the decimal separator on any machine locale,
            // so "1.5" reads as 1.5 even where the comma is the local separator. The two integer
            // fields use Convert.ToInt32 without a culture.
            CultureInfo MyCultureInfo = new CultureInfo("en-US");
            this.ID_PLATE = Convert.ToInt32(line.content[0]);
            this.POSX = Convert.ToDouble(line.content[1], MyCultureInfo);
            this.POSY = Convert.ToDouble(line.content[2], MyCultureInfo);
            this.POSZ = Convert.ToDouble(line.content[3], MyCultureInfo);
            this.SLOPEX = Convert.ToDouble(line.content[4], MyCultureInfo);
            this.SLOPEY = Convert.ToDouble(line.content[5], MyCultureInfo);
            this.TRACKTYPE = line.content[6];
            this.TRACKMODE = line.content[7];
            this.GRAINS = Convert.ToInt32(line.content[8]);
        }
        /// <summary>
        /// Maps the type letters to digit strings for the summary output: "B" gives 0, "U" 1, "D"
        /// 2, and anything else -1.
        /// </summary>
        private String ConvertTrackType()
        {
            switch (this.TRACKTYPE)
            {
                case "B": return "0";
                case "U": return "1";
                case "D": return "2";
                default: return "-1";
            }
        }
        /// <summary>
        /// Same mapping for the mode letters: "A" gives 0, "S" 1, "M" 2, and anything else -1.
        /// </summary>
        private String ConvertTrackMode()
        {
            switch (this.TRACKMODE)
            {
                case "A": return "0";
                case "S": return "1";
                case "M": return "2";
                default: return "-1";
            }
        }
        /// <summary>
        /// Writes the nine fields back in the order the constructor reads them. Doubles use
        /// invariant culture ('.' decimal) and the letter codes are kept, so the line can be parsed
        /// again by the constructor.
        /// </summary>
        public void Write(ref StreamWriter sw)
        {
            sw.WriteLine(this.ID_PLATE + " " + this.POSX.ToString(CultureInfo.InvariantCulture) + " " + this.POSY.ToString(CultureInfo.InvariantCulture) + " " +
                this.POSZ.ToString(CultureInfo.InvariantCulture) + " " + this.SLOPEX.ToString(CultureInfo.InvariantCulture) + " " + this.SLOPEY.ToString(CultureInfo.InvariantCulture) + " " +
                this.TRACKTYPE + " " + this.TRACKMODE + " " + this.GRAINS);
        }
        /// <summary>
        /// The summary form differs in three ways: type and mode become digit codes, a trailing
        /// space is written, and there is no newline, so the caller continues the same line.
        /// Example: type "U", mode "S" and grains 23 end in "1 1 23 ", where Write ends in "U S
        /// 23".
        /// </summary>
        public void WriteSummary(ref StreamWriter sw)
        {
            sw.Write(this.ID_PLATE + " " + this.POSX.ToString(CultureInfo.InvariantCulture) + " " + this.POSY.ToString(CultureInfo.InvariantCulture) + " " +
                this.POSZ.ToString(CultureInfo.InvariantCulture) + " " + this.SLOPEX.ToString(CultureInfo.InvariantCulture) + " " + this.SLOPEY.ToString(CultureInfo.InvariantCulture) + " " +
                ConvertTrackType() + " " + ConvertTrackMode() + " " + this.GRAINS + " ");
        }
    }
}
