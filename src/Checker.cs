/*
 * Validates a parsed event by running rule objects over it at four levels: the event itself, each
 * vertex, each track, and each segment of every track. Checker builds its rule set in the
 * constructor. It files every rule both in a per-level list and in all_checks. check() then walks
 * the event, calls each active rule's check method and appends the returned Error entries to
 * ev.errors. Each rule derives from Check through a level base whose check returns an empty list,
 * and sets its error type, level and name in its constructor. The segment and track rule classes
 * defined here each test one field against a set of allowed strings, a numeric range, or another
 * field.
 */
using System;
using System.Collections.Generic;

namespace LibFeedback
{
    //Main class that stores checks
    public class Checker
    {

        //VARIABLES
        public List<Check> eve_checks = new List<Check>();  		//List of event checks
        /// <summary>
        /// Entries in each level list must be instances of the matching level base (Check_Eve,
        /// Check_Vtx, Check_Trk or Check_Seg), because check() casts every entry in its foreach.
        /// Any other Check subclass placed here throws InvalidCastException as soon as an event is
        /// checked.
        /// </summary>
        public List<Check> vtx_checks = new List<Check>();  		//List of vertex checks
        public List<Check> trk_checks = new List<Check>();	   // List of track checks
        public List<Check> seg_checks = new List<Check>();			//List of segment checks

        /// <summary>
        /// Holds the same rule objects as the four level lists combined, in registration order.
        /// check() iterates only the level lists, so changing this list alone does not change what
        /// runs.
        /// </summary>
        public List<Check> all_checks = new List<Check>();					//List of all checks


        //CONSTRUCTOR
        public Checker()
        {
            //Segment

            AddSegCheck(new Check_Seg_TRACKTYPE());
            // Registration order within a level is the order check() runs those rules, so it fixes
            // the order their errors appear in ev.errors for each segment, track or vertex.
            AddSegCheck(new Check_Seg_TRACKMODE());
            AddSegCheck(new Check_Seg_GRAINS_WRONG());
            AddSegCheck(new Check_Seg_GRAINS_TRACKMODE());
            AddSegCheck(new Check_Seg_TRACKMODE_GRAINS());

            //Track Checks
            AddTrkCheck(new Check_Trk_DARKNESS());
            AddTrkCheck(new Check_Trk_DECAYSEARCH());
            AddTrkCheck(new Check_Trk_LASTPLATE());
            AddTrkCheck(new Check_Trk_MANUAL());
            AddTrkCheck(new Check_Trk_N_SEGMENTS());
            AddTrkCheck(new Check_Trk_OUTOFBRICK());
            AddTrkCheck(new Check_Trk_PARTICLE());
            AddTrkCheck(new Check_Trk_SCANBACK());
            AddTrkCheck(new Check_Trk_EPAIR_ATTACHED_TO_PRIMARYVERTEX());
            AddTrkCheck(new Check_Trk_IP());
            AddTrkCheck(new Check_Trk_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX());
            AddTrkCheck(new Check_Trk_LOWMOMENTUM_FLAG());
            AddTrkCheck(new Check_Trk_PRIMARYVERTEXTRACK_FLAG());
            AddTrkCheck(new Check_Trk_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX());
            AddTrkCheck(new Check_Trk_RSLOPE());

            //Vertex Checks
            AddVtxCheck(new Check_Vtx_ISCHARM());
            AddVtxCheck(new Check_Vtx_ISPRIMARY());
            AddVtxCheck(new Check_Vtx_ISTAU());
            AddVtxCheck(new Check_Vtx_N_DOWNTRACKS());
            AddVtxCheck(new Check_Vtx_N_UPTRACKS());
            AddVtxCheck(new Check_Vtx_OUTOFBRICK());
            AddVtxCheck(new Check_Vtx_PRIMARY());
            AddVtxCheck(new Check_Vtx_Vertex_No_Tracks());
            AddVtxCheck(new Check_Vtx_Out_of_brick());
            AddVtxCheck(new Check_Vtx_Very_Out_of_brick());

            //Event Checks
            AddEveCheck(new Check_Eve_CC_Muon_Presence());
            AddEveCheck(new Check_Eve_CC_Muon_Uniqueness());
            AddEveCheck(new Check_Eve_NC_Muon_Absence());
            AddEveCheck(new Check_Eve_PrimaryVertex_Presence());
            AddEveCheck(new Check_Eve_PrimaryVertex_Uniqueness());
            AddEveCheck(new Check_Eve_Vertex_Presence());
            // Every rule registered here starts with IsActive true, so all of them run until a
            // caller sets that field to false.
            AddEveCheck(new Check_Eve_No_Event_Number());	
        }
        //METHODS
        public void AddSegCheck(Check chk)
        {
            // Stores the rule in its level list and in all_checks. There is no duplicate test, so
            // registering the same object twice makes check() run it twice per item and report its
            // error twice.
            seg_checks.Add(chk);
            AddCheck(ref chk);
        }
        public void AddTrkCheck(Check chk)
        {
            trk_checks.Add(chk);
            AddCheck(ref chk);
        }
        public void AddVtxCheck(Check chk)
        {
            vtx_checks.Add(chk);
            AddCheck(ref chk);
        }
        public void AddEveCheck(Check chk)
        {
            eve_checks.Add(chk);
            AddCheck(ref chk);
        }
        /// <summary>
        /// The ref parameter only passes the caller's local variable. The reference it holds is
        /// what gets stored, making all_checks the one list that gathers every level's rules.
        /// </summary>
        public void AddCheck(ref Check chk)
        {
            all_checks.Add(chk);
        }
        /* 
         * 
         * MAIN CHECKING FUNCTION
         * 
         */
        //LAUNCH CHECKS ON EVENT
        public void check(Event ev)
        {
            // Order of work is fixed: event rules run once, then vertex rules for each vertex,
            // then for each track its track rules followed by the rules for each of that track's
            // segments. ev.errors is only appended to and never cleared here, so running check
            // twice on the same event doubles its entries.
            foreach (Check_Eve eve_chk in eve_checks)
            {
                // Inactive rules are skipped rather than removed, so switching IsActive between
                // two calls changes which errors the later run adds.
                if (eve_chk.IsActive)
                {
                    ev.errors.AddRange(eve_chk.check(ev));
                }
            }
            foreach (Vertex vtx in ev.vertices)
            {
                foreach (Check_Vtx vtx_chk in vtx_checks)
                {
                    if (vtx_chk.IsActive)
                    {
                        // Each vertex rule sees one vertex at a time and contributes whatever list
                        // it returns; an empty list adds nothing.
                        ev.errors.AddRange(vtx_chk.check(vtx));
                    }
                }

            }
            foreach (Track trk in ev.tracks)
            {
                foreach (Check_Trk trk_chk in trk_checks)
                {
                    if (trk_chk.IsActive)
                    {
                        // A track's rules run before its segments are checked, so for each track
                        // its own errors precede its segments' errors in ev.errors.
                        ev.errors.AddRange(trk_chk.check(trk));
                    }
                }
                // Segments are reached only through their track's segs list, so a segment not
                // attached to any track in ev.tracks is never checked.
                foreach (Segment seg in trk.segs)
                {
                    foreach (Check_Seg seg_chk in seg_checks)
                    {
                        if (seg_chk.IsActive)
                        {
                            ev.errors.AddRange(seg_chk.check(seg));
                        }
                    }
                }

            }

        }
    } //End Checker

    /*
     * Check class: only generic infos and methods
     * 
     */ 
    public class Check
    {
        //VARIABLES
        public Error.error_type er_tp;
        /// <summary>
        /// Copied into every Error the rule creates. The value checks here use ERROR; the two
        /// low-momentum track rules use WARNING.
        /// </summary>
        public Error.error_level er_lv;
        public string name;
        /// <summary>
        /// Read by Checker.check before every call; false skips the rule without taking it out of
        /// any list.
        /// </summary>
        public bool IsActive = true;
        //METHODS
        public virtual string GetDescription()
        {
            // The base description is empty; each rule class defined in this file overrides it
            // with one sentence.
            return "";
        }
        public string GetName()
        {
            // Returns the name string each rule's constructor sets to its own class name.
            return name;
        }
        
    } //End Check()
    //Segment Check
    public class Check_Seg : Check
    {
        /// <summary>
        /// Default for a segment rule that does not override check: a fresh empty list, so it adds
        /// nothing to ev.errors. A new list per call lets Checker.check AddRange the result without
        /// rules sharing a list.
        /// </summary>
        public virtual List<Error> check(Segment seg)
        {
            List<Error> errs = new List<Error>();
            return errs;
        }
    } //End Class
    //Track Check
    public class Check_Trk : Check
    {
        /// <summary>
        /// Same empty default as Check_Seg, for tracks.
        /// </summary>
        public virtual List<Error> check(Track trk)
        {
            List<Error> errs = new List<Error>();
            return errs;
        }
    } //End Class
    //Vertex Check
    public class Check_Vtx : Check
    {
        /// <summary>
        /// Same empty default, for vertices.
        /// </summary>
        public virtual List<Error> check(Vertex vtx)
        {
            List<Error> errs = new List<Error>();
            return errs;
        }
    } //End Class
    //Event Check
    public class Check_Eve : Check
    {
        /// <summary>
        /// Same empty default, for whole events.
        /// </summary>
        public virtual List<Error> check(Event eve)
        {
            List<Error> errs = new List<Error>();
            return errs;
        }
    } //End Class
    /*
     * List of actual checks
     * 
     * */


    /*
     * SEGMENT CHECKS
     */
    public class Check_Seg_TRACKTYPE : Check_Seg
    {
        public Check_Seg_TRACKTYPE()
        {
            // Each concrete rule's constructor sets er_tp, er_lv and name, which every Error it
            // builds then carries.
            er_tp = Error.error_type.SEG_TRACKTYPE_WRONG;
            er_lv = Error.error_level.ERROR;
            name = "Check_Seg_TRACKTYPE";
        }
        public override List<Error> check(Segment seg)
        {
            //Generic errors
            List<Error> errs = new List<Error>();

            // Only the exact, case-sensitive strings U, D and B pass. Lowercase u or a null
            // TRACKTYPE fails and yields one error for the segment.
            if (!(seg.TRACKTYPE == "U" || seg.TRACKTYPE == "D" || seg.TRACKTYPE == "B"))
            {
                // Segment errors carry the owning track's ID and the segment's ID_PLATE. seg.tr
                // must therefore be set whenever this branch is reached, or building the error
                // throws NullReferenceException.
                Error err = new Error(seg.line, er_tp, er_lv, -1, seg.tr.ID, seg.ID_PLATE);
                errs.Add(err);
            }

            return errs;
        }

        public override string GetDescription()
        {
            return ("Check if segment TRACKTYPE value is allowed");
        }

    } //End TRACKTYPE Seg

    public class Check_Seg_TRACKMODE : Check_Seg
    {
        public Check_Seg_TRACKMODE()
        {
            er_tp = Error.error_type.SEG_TRACKMODE_WRONG;
            er_lv = Error.error_level.ERROR;
            name = "Check_Seg_TRACKMODE";
        }
        public override List<Error> check(Segment seg)
        {
            //Generic errors
            List<Error> errs = new List<Error>();

            // Allowed TRACKMODE values are exactly M, A and S, compared case-sensitively.
            if (!(seg.TRACKMODE == "M" || seg.TRACKMODE == "A" || seg.TRACKMODE == "S"))
            {
                Error err = new Error(seg.line, er_tp, er_lv, -1, seg.tr.ID, seg.ID_PLATE);
                errs.Add(err);
            }

            return errs;
        }
        public override string GetDescription()
        {
            return ("Check if segment TRACKMODE value is allowed");
        }

    } //End TRACKMODE SEG

    public class Check_Seg_GRAINS_WRONG : Check_Seg
    {
        public Check_Seg_GRAINS_WRONG()
        {
            er_tp = Error.error_type.SEG_GRAINS_WRONG;
            er_lv = Error.error_level.ERROR;
            name = "Check_Seg_GRAINS_WRONG";
        }
        public override List<Error> check(Segment seg)
        {
            List<Error> errs = new List<Error>();
            // Accepts 0 through 30 inclusive: 30 passes, while 31 and -1 each produce an error.
            if (seg.GRAINS < 0 || seg.GRAINS > 30)
            {
                errs.Add(new Error(seg.line, er_tp, er_lv, -1, seg.tr.ID, seg.ID_PLATE));
            }
            return errs;
        }

        public override string GetDescription()
        {
            return ("Check if segment GRAINS value is allowed");
        }

    } //End GRAINS WRONG SEG


     public class Check_Seg_TRACKMODE_GRAINS : Check_Seg
    {
        public Check_Seg_TRACKMODE_GRAINS()
        {
            er_tp = Error.error_type.SEG_TRACKMODE_GRAINS_WRONG;
            er_lv = Error.error_level.ERROR;
            name = "Check_Seg_TRACKMODE_GRAINS";
        }
        public override List<Error> check(Segment seg)
        {
            
            List<Error> errs = new List<Error>();
            // A segment with 0 grains must be in mode M. For example, GRAINS 0 with TRACKMODE A
            // gives one error, while GRAINS 0 with M or GRAINS 5 with A give none.
            if (seg.GRAINS==0 && seg.TRACKMODE != "M")
            {
                errs.Add(new Error(seg.line, er_tp, er_lv, -1, seg.tr.ID, seg.ID_PLATE));
            }
            return errs;
        }

        public override string GetDescription()
        {
            return ("Check if segment TRACKMODE value is consistent with segment GRAINS value for segments with 0 GRAINS value");
        }

    } //End WRONG TRACKMODE GRAINS SEG


     public class Check_Seg_GRAINS_TRACKMODE : Check_Seg
     {
         public Check_Seg_GRAINS_TRACKMODE()
         {
             er_tp = Error.error_type.SEG_GRAINS_TRACKMODE_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Seg_GRAINS_TRACKMODE";
         }
         public override List<Error> check(Segment seg)
         {

             List<Error> errs = new List<Error>();
             // The reverse rule: an M segment may only carry 0 or -1 grains. GRAINS 12 with M is
             // reported. GRAINS -1 with M passes here, though Check_Seg_GRAINS_WRONG still reports
             // it because that rule rejects anything below 0.
             if ((seg.GRAINS!=0 && seg.GRAINS!=-1) && seg.TRACKMODE=="M")
             {
                 errs.Add(new Error(seg.line, er_tp, er_lv, -1, seg.tr.ID, seg.ID_PLATE));
             }
             return errs;
         }

         public override string GetDescription()
         {
             return ("Check if segment GRAINS value is consistent with segment TRACKMODE value for segments with M TRACKMODE value");
         }

     } //End WRONG GRAINS TRACKMODE SEG

     /*
      * TRACK CHECKS
      */
     public class Check_Trk_MANUAL : Check_Trk
     {
         public Check_Trk_MANUAL()
         {
             er_tp = Error.error_type.TRK_MANUAL_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Trk_MANUAL";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             // Only the exact strings N and Y pass.
             if (trk.MANUAL != "N" && trk.MANUAL != "Y")
             {
                 // Track errors pass -1 in the last position, where segment errors put the
                 // segment's ID_PLATE.
                 Error err = new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1);
                 errs.Add(err);
             }
             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if track MANUAL value is allowed");

         }

     } //End Check_Trk MANUAL FLAG

     public class Check_Trk_N_SEGMENTS : Check_Trk
     {
         public Check_Trk_N_SEGMENTS()
         {
             er_tp = Error.error_type.TRK_N_SEGMENTS_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Trk_N_SEGMENTS";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             // Compares the declared count with the segments actually in segs, so the track's
             // segments must all be attached before the event is checked. SEGMENTS 5 with 4
             // attached gives an error.
             if (trk.SEGMENTS != trk.segs.Count)
             {
                 Error err = new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1);
                 errs.Add(err);
             }

             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if track SEGMENTS value is consistent with the number of segments of the track");

         }

     } //End Check_Trk SEGMENTS

     public class Check_Trk_PARTICLE : Check_Trk
     {
         public Check_Trk_PARTICLE()
         {
             er_tp = Error.error_type.TRK_PARTICLE_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Trk_PARTICLE";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             // The allowed "null" is the literal four-letter string read from the input, not a C#
             // null. A null PARTICLE fails every inequality and is reported.
             if (trk.PARTICLE != "MUON" && trk.PARTICLE != "ELECTRON" && trk.PARTICLE != "E-PAIR" && trk.PARTICLE != "TAU" && trk.PARTICLE != "CHARM" && trk.PARTICLE != "null")
             {
                 Error err = new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1);
                 errs.Add(err);
             }

             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if track PARTICLE value is allowed");

         }

     } //End Check_Trk PARTICLE

     public class Check_Trk_SCANBACK : Check_Trk
     {
         public Check_Trk_SCANBACK()
         {
             er_tp = Error.error_type.TRK_SCANBACK_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Trk_SCANBACK";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             if (trk.SCANBACK != "Y" && trk.SCANBACK != "N")
             {
                 Error err = new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1);
                 errs.Add(err);
             }
             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if track SCANBACK value is allowed");

         }

     } //End Check_Trk SCANBACK

     public class Check_Trk_DARKNESS : Check_Trk
     {
         public Check_Trk_DARKNESS()
         {
             er_tp = Error.error_type.TRK_DARKNESS_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Trk_DARKNESS";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             // Accepted darkness labels are GREY, BLACK and MIP, matched exactly.
             if (trk.DARKNESS != "GREY" && trk.DARKNESS != "BLACK" && trk.DARKNESS != "MIP")
             {
                 Error err = new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1);
                 errs.Add(err);
             }
             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if track DARKNESS value is allowed");

         }

     } //End Check_Trk DARKNESS FLAG

     public class Check_Trk_OUTOFBRICK : Check_Trk
     {
         public Check_Trk_OUTOFBRICK()
         {
             er_tp = Error.error_type.TRK_OUTOFBRICK_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Trk_OUTOFBRICK";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             // Accepts exactly EDGE_OUT, PASSING_THROUGH and N. Check_Trk_DECAYSEARCH validates
             // its own field only in the N case.
             if (trk.OUTOFBRICK != "EDGE_OUT" && trk.OUTOFBRICK != "PASSING_THROUGH" && trk.OUTOFBRICK!="N")
             {
                 Error err = new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1);
                 errs.Add(err);
             }

             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if track OUTOFBRICK value is allowed");

         }

     } //End Check_Trk OUTOFBRICK

     public class Check_Trk_LASTPLATE : Check_Trk
     {
         public Check_Trk_LASTPLATE()
         {
             er_tp = Error.error_type.TRK_LASTPLATE_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Trk_LASTPLATE";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             // The valid plate range is 0 to 57 inclusive: 57 passes, while 58 or -1 gives an
             // error.
             if (trk.LASTPLATE < 0 || trk.LASTPLATE > 57)
             {
                 Error err = new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1);
                 errs.Add(err);
             }

             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if track LASTPLATE value is allowed");

         }

     } //End Check_Trk LASTPLATE

     public class Check_Trk_DECAYSEARCH : Check_Trk
     {
         public Check_Trk_DECAYSEARCH()
         {
             er_tp = Error.error_type.TRK_DECAYSEARCH_WRONG;
             er_lv = Error.error_level.ERROR;
             name = "Check_Trk_DECAYSEARCH";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             // DECAYSEARCH is validated only when OUTOFBRICK is exactly N. For EDGE_OUT,
             // PASSING_THROUGH or any invalid OUTOFBRICK, every DECAYSEARCH value passes this
             // rule.
             if(trk.OUTOFBRICK=="N")
             {
                // Five labels are accepted; the two low-momentum rules below act only on tracks
                // labelled LOWP.
                if (trk.DECAYSEARCH != "SF_TODO" && trk.DECAYSEARCH != "E+E-" && trk.DECAYSEARCH != "SF_DONE" && trk.DECAYSEARCH != "PRIMARY" && trk.DECAYSEARCH !="LOWP")
                {
                     Error err = new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1);
                     errs.Add(err);
                 }
             }

             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if track DECAYSEARCH value is allowed for non passing_through or edge_out event");
         }

     } //End Check_Trk DECAYSEARCH FLAG

     //LOW MOMENTUM TRACKS WITH MISSING SEGMENTS AND RMSSLOPET/L EQUAL TO 0.02
     //(NOT NECESSARLY AN ERROR)
     public class Check_Trk_LOWMOMENTUM_FLAG : Check_Trk
     {
         public Check_Trk_LOWMOMENTUM_FLAG()
         {
             er_tp = Error.error_type.TRK_LOWMOMENTUM_FLAG_WRONG;
             // This rule reports at WARNING level, so Lab counts its entries in GetNWarning and
             // not in GetNError or GetNWrongFeedbacks.
             er_lv = Error.error_level.WARNING;
             name = "Check_Trk_LOWMOMENTUM_FLAG";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();

             // Only tracks already labelled LOWP are inspected; all others return an empty list.
             if (trk.DECAYSEARCH == "LOWP")
             {
                 // Flags only when both RMS slopes are at most 0.02; -1 on either one means not
                 // measured and skips the warning. For example, 0.01 and 0.015 warn, while 0.01
                 // and -1 do not.
                 if ((trk.RMSSLOPEL <= 0.02 && trk.RMSSLOPET <= 0.02) && (trk.RMSSLOPEL != -1 && trk.RMSSLOPET != -1))
                 {
                     errs.Add(new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1));
                 }
             }
             return errs;
         }
         public override string GetDescription()
         {
             return ("Check if RMSSLOPEL or RMSSLOPET are larger than 0.02 for low momentum flagged tracks");

         }
     }

     //LOW MOMENTUM TRACKS ATTACHED TO PRIMARY VERTEX
     public class Check_Trk_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX : Check_Trk
     {
         public Check_Trk_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX()
         {
             er_tp = Error.error_type.TRK_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX_FOUND;
             // Also a WARNING, so a track flagged here alone does not make its event count as a
             // wrong feedback in Lab.
             er_lv = Error.error_level.WARNING;
             name = "Check_Trk_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX";
         }
         public override List<Error> check(Track trk)
         {
             List<Error> errs = new List<Error>();
             // The Track constructor leaves UpVtx null, so a track that was never linked to an
             // upstream vertex is skipped here instead of being dereferenced.
             if (trk.UpVtx != null)
             {
                 // Fires only when all three hold: the LOWP label, the upstream vertex's ISPRIMARY
                 // is exactly Y, and its NDOWN is above 2. NDOWN 3 warns; NDOWN 2 does not.
                 if (trk.DECAYSEARCH == "LOWP" && trk.UpVtx.ISPRIMARY == "Y" &&
                     trk.UpVtx.NDOWN > 2 )
                 {
                     errs.Add(new Error(trk.line, er_tp, er_lv, -1, trk.ID, -1));
                 }
             }

            return errs;
         }
         public override string GetDescription()
         {
             return ("Check if low momentum tracks are attached to primary vertex");

         }

     } //End Check_TRK_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX

 } //end namespace
