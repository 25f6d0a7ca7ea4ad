/*
 * Parses one vertex line into an ID, a position, flag strings and track counts. It keeps track
 * lists that Event.Organize fills, and writes the vertex back either as its original fields or as
 * the numeric summary row used by AllFeedbacks.WriteSummary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace LibFeedback
{
    public class Vertex
    {
        public int ID_VERTEX;
        public int NDOWN;
        public int NUP;
        public string ISPRIMARY;
        public string ISCHARM;
        public string ISTAU;
        public string OUTOFBRICK;
        public double POSX;
        public double POSY;
        public double POSZ;
        public Line line;
        public List<Track> up_tracks = new List<Track>();
        public List<Track> down_tracks = new List<Track>();
        
        /// <summary>
        /// Needs at least ten fields in line.content, or indexing throws. Coordinates are parsed
        /// with en-US rules, so a dot is the decimal separator whatever the machine's culture.
        /// </summary>
        public Vertex(Line l)
        {
            line = l;
            CultureInfo MyCultureInfo = new CultureInfo("en-US");
            ID_VERTEX = Convert.ToInt32(line.content[0]);
            POSX = Convert.ToDouble(line.content[1], MyCultureInfo);
            POSY = Convert.ToDouble(line.content[2], MyCultureInfo);
            POSZ = Convert.ToDouble(line.content[3], MyCultureInfo);
            ISPRIMARY = line.content[4];
            ISCHARM = line.content[5];
            ISTAU = line.content[6];
            NDOWN = Convert.ToInt32(line.content[7]);
            NUP = Convert.ToInt32(line.content[8]);
            OUTOFBRICK = line.content[9];
        }
        public void Add_UpTrack(ref Track tr)
        {
            up_tracks.Add(tr);
        }
        public void Add_DownTrack(ref Track tr)
        {
            down_tracks.Add(tr);
        }
        /// <summary>
        /// Writes the flag strings unchanged, unlike WriteSummary, and writes numbers in invariant
        /// culture, so the output reads back under the constructor's en-US parsing.
        /// </summary>
        public void Write(ref StreamWriter sw)
        {
            sw.WriteLine(ID_VERTEX + " " + POSX.ToString(CultureInfo.InvariantCulture) + " " + POSY.ToString(CultureInfo.InvariantCulture) + " " + POSZ.ToString(CultureInfo.InvariantCulture) + " " + ISPRIMARY + " " + ISCHARM + " " + ISTAU + " " + NDOWN + " " + NUP + " " + OUTOFBRICK);
        }
        /// <summary>
        /// Writes exactly ten space-terminated fields with no line end; AllFeedbacks fills the same
        /// ten columns with -1 when a track has no vertex.
        /// </summary>
        public void WriteSummary(ref StreamWriter sw)
        {
            sw.Write(ID_VERTEX + " " + POSX.ToString(CultureInfo.InvariantCulture) + " " + POSY.ToString(CultureInfo.InvariantCulture) + " " + POSZ.ToString(CultureInfo.InvariantCulture) + " " + ConvertYesOrNoValue(ISPRIMARY) + " " + ConvertYesOrNoValue(ISCHARM) + " " + ConvertYesOrNoValue(ISTAU) + " " + NDOWN + " " + NUP + " " + ConvertDeadMaterial() + " ");
        }
        /// <summary>
        /// Y gives 1, N gives 0, and anything else, including an empty string, gives -1.
        /// </summary>
        string ConvertYesOrNoValue(string str)
        {
            switch (str)
            {
                case "Y": return "1";
                case "N": return "0";
                default: return "-1";
            }
        }
        /// <summary>
        /// DEAD_MATERIAL gives 1, N gives 0, and any other value gives -1.
        /// </summary>
        string ConvertDeadMaterial()
        {
            switch (OUTOFBRICK)
            {
                case "DEAD_MATERIAL": return "1";
                case "N": return "0";
                default: return "-1";
            }
        }

    }
}
