/*
 * Holds one track record parsed from a 27-field input line, together with its segments and its
 * upstream and downstream vertex links. The constructor reads the fields by fixed position, and
 * segments are attached afterwards. The checks in Checker read the public fields directly. Write
 * emits the record in its input field order followed by each segment. WriteSummary emits one
 * fragment in which the text flags are replaced by numeric codes from the Convert helpers, with no
 * segments.
 */
using System;
using System.Collections.Generic;

namespace LibFeedback
{
    public class Track
    {
        //LOCAL VAR
        public int ID;
        public int ID_UPVTX;
        public int ID_DOWNVTX;

        public int LASTPLATE;
        public int SEGMENTS;
        public int KINKPLATEUP;
        public int KINKPLATEDOWN;

        public string MANUAL;
        public string PARTICLE;
        public string SCANBACK;
        public string DARKNESS;
        public string OUTOFBRICK;
        public string DECAYSEARCH;

        public double X;
        public double Y;
        public double Z;

        public double SX;
        public double SY;

        public double UPIP;
        public double DOWNIP;

        public double P;
        public double PMIN;
        public double PMAX;

        public double RSLOPET;
        public double RSLOPEL;

        public double RMSSLOPET;
        public double RMSSLOPEL;

        /// <summary>
        /// Filled by Add_Segment. Check_Trk_N_SEGMENTS compares its Count with SEGMENTS, and Write
        /// emits the segments in insertion order.
        /// </summary>
        public List<Segment> segs = new List<Segment>();

        //VERTEX REFERENCES
        public Vertex UpVtx;
        /// <summary>
        /// Neither vertex reference is set by the constructor; both stay null until assigned.
        /// </summary>
        public Vertex DownVtx;
        //ORIGINAL LINE
        public Line line;

        //Constructor
        public Track(Line l)
        {
            // The Line is kept because every track and segment check passes it into each Error it
            // creates.
            line = l;

            // Decimal fields are parsed with en-US rules, so a dot is the separator regardless of
            // the machine's locale; the integer fields use the default Convert.ToInt32 overload.
            // Write formats with InvariantCulture, which also uses a dot, so written decimals
            // parse back with this constructor.
            System.Globalization.CultureInfo CL = new System.Globalization.CultureInfo("en-US");


            // Fields are taken by fixed index 0 to 26. A non-numeric value in a numeric slot
            // throws FormatException, and a content array with fewer than 27 entries throws
            // IndexOutOfRangeException. Line tags only lines that split into 27 entries as tracks.
            ID = Convert.ToInt32(line.content[0]);
            ID_UPVTX = Convert.ToInt32(line.content[1]);
            ID_DOWNVTX = Convert.ToInt32(line.content[2]);
            X = Convert.ToDouble(line.content[3], CL);
            Y = Convert.ToDouble(line.content[4], CL);
            Z = Convert.ToDouble(line.content[5], CL);
            SX = Convert.ToDouble(line.content[6], CL);
            SY = Convert.ToDouble(line.content[7], CL);
            UPIP = Convert.ToDouble(line.content[8], CL);
            DOWNIP = Convert.ToDouble(line.content[9], CL);
            P = Convert.ToDouble(line.content[10], CL);
            PMIN = Convert.ToDouble(line.content[11], CL);
            PMAX = Convert.ToDouble(line.content[12], CL);
            // Flag fields are kept as raw strings; validating them is left to the Checker rules,
            // so the constructor accepts any text here.
            MANUAL = line.content[13];
            PARTICLE = line.content[14];
            SCANBACK = line.content[15];
            DARKNESS = line.content[16];
            OUTOFBRICK = line.content[17];
            LASTPLATE = Convert.ToInt32(line.content[18]);
            SEGMENTS = Convert.ToInt32(line.content[19]);
            RSLOPET = Convert.ToDouble(line.content[20], CL);
            RSLOPEL = Convert.ToDouble(line.content[21], CL);
            RMSSLOPET = Convert.ToDouble(line.content[22], CL);
            RMSSLOPEL = Convert.ToDouble(line.content[23], CL);
            KINKPLATEUP = Convert.ToInt32(line.content[24]);
            KINKPLATEDOWN = Convert.ToInt32(line.content[25]);
            DECAYSEARCH = line.content[26];
        }

        //UTILITY METHODS
        string ConvertYesOrNoValue(string str)
        {
            // Shared by MANUAL and SCANBACK in the summary. Y becomes 1, N becomes 0, and any
            // other text becomes -1; a null string matches no case and also gives -1.
            switch (str)
            {
                case "Y":
                    return "1";
                case "N":
                    return "0";
            }
            return "-1";
                    
        }
        string ConvertParticle()
        {
            // Codes run from 1 to 5. The accepted literal null value and any unknown label both
            // map to -1, so the summary cannot tell them apart.
            switch (PARTICLE)
            {
                case "MUON":
                return "1";
                case "CHARM":
                return "2";
                case "ELECTRON":
                return "3";
                case "E-PAIR":
                return "4";
                case "TAU":
                return "5";

            }
                return "-1";

        }
        string ConvertDarkness()
        {
            // Darkness codes start at 0 for MIP, unlike the particle codes, which start at 1.
            switch(DARKNESS)
            {
                case "MIP":
                return "0";

                case "BLACK":
                return "1";

                case "GREY":
                return "2";
            }
                return  "-1";

        }
        string ConvertOutOfBrick()
        {
            // N maps to 0, PASSING_THROUGH to 1 and EDGE_OUT to 2; anything else gives -1.
            switch (OUTOFBRICK)
            {
                case "PASSING_THROUGH":
                return "1";
                
                case "EDGE_OUT":
                return "2";

                case "N":
                return "0";

            }
            return "-1";

        }
        string ConvertDecaySearch()
        {
            // A label that Check_Trk_DECAYSEARCH never validated, because the track is not N for
            // OUTOFBRICK, still becomes -1 here if it is not one of the five.
            switch (DECAYSEARCH)
            {
                case "PRIMARY":
                return "1";
            
                case "E+E-":
                return "2";

                case "LOWP":
                return "3";

                case "SF_TODO":
                return "4";

                case "SF_DONE":
                return "5";
            }
            return "-1";
        }



        //MEMBER METHODS
        public void Add_Segment(Segment s)
        {
            // No duplicate test: adding the same segment twice raises segs.Count by two, which
            // Check_Trk_N_SEGMENTS then compares against SEGMENTS.
            segs.Add(s);
        }
        /*
         * Method used to write a trak "as-it-is"
         * 
         */
        public void Write(ref System.IO.StreamWriter sw)
        {
            // Writes one line in the same field order the constructor reads, with decimals in
            // InvariantCulture. Each attached segment is then written by Segment.Write right after
            // it.
            sw.WriteLine(
           ID + " "
           + ID_UPVTX + " "
           + ID_DOWNVTX + " "
           + X.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + Z.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + SX.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + SY.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + UPIP.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + DOWNIP.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + P.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + PMIN.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + PMAX.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + MANUAL + " "
           + PARTICLE + " "
           + SCANBACK + " "
           + DARKNESS + " "
           + OUTOFBRICK + " "
           + LASTPLATE + " "
           + SEGMENTS + " "
           + RSLOPET.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + RSLOPEL.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + RMSSLOPET.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + RMSSLOPEL.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + KINKPLATEUP + " "
           + KINKPLATEDOWN + " "
           + DECAYSEARCH);

            foreach (Segment s in segs)
            {
                s.Write(ref sw);
            }

        }
        /*
         * Alternative writing method for using in the creation of
         * a reference summary file
         * 
         */
       
        public void WriteSummary(ref System.IO.StreamWriter sw)
        {
            // Uses Write, not WriteLine, and ends with a trailing space, so the caller supplies
            // the line break; segments are not included. Example: MANUAL Y, PARTICLE MUON and
            // DARKNESS GREY appear as 1, 1 and 2 in their slots.
            sw.Write(ID + " "
           + ID_UPVTX + " "
           + ID_DOWNVTX + " "
           + X.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + Z.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + SX.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + SY.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + UPIP.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + DOWNIP.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + P.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + PMIN.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + PMAX.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + ConvertYesOrNoValue(MANUAL) + " "
           + ConvertParticle() + " "
           + ConvertYesOrNoValue(SCANBACK) + " "
           + ConvertDarkness() + " "
           + ConvertOutOfBrick() + " "
           + LASTPLATE + " "
           + SEGMENTS + " "
           + RSLOPET.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + RSLOPEL.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + RMSSLOPET.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + RMSSLOPEL.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
           + KINKPLATEUP + " "
           + KINKPLATEDOWN + " "
           + ConvertDecaySearch() + " ");
        }

    } //End Track
} //End Namespace
