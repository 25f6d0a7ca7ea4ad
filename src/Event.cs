/*
 * Turns one feedback file into an event: identity fields are decoded from the file name, and
 * vertices and tracks are read line by line from its content. The constructor runs three steps in
 * a fixed order. GetFeedbackInfo parses the name, ReadFeedback turns lines into Vertex and Track
 * objects (each track consuming the segment lines that follow it), and Organize links tracks and
 * vertices by ID, which needs both lists complete. Three selection flags, set per lab, run and
 * version, combine into IsSelected, which AllFeedbacks reads when counting and reporting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
namespace LibFeedback
{
    public class Event
    {

        public enum type
        {
            CC,
            NC,
            UNKNOWN
        };
        
        public long event_number;
        public long reconstruction;
        public int brick_number;
        public int run;
        public string name;
        public bool usernameformat;
        public long version;
        public AllFeedbacks.lab laboratory;
        public type interaction_type;
        public DateTime date;
        public Feedback feedback;
        public List<Vertex> vertices = new List<Vertex>();
        public List<Track> tracks = new List<Track>();
        public List<Error> errors = new List<Error>();
        /// <summary>
        /// IsSelected is the AND of the three flags below. Change them through the Set*Selected
        /// methods so IsSelected stays in step.
        /// </summary>
        public bool IsSelected = true;
        public bool IsRunSelected = true;
        public bool IsVersionSelected = true;
        public bool IsLabSelected = true;
        
        
        public Event(string feedback_path)
        {
            feedback = new Feedback(feedback_path);

            GetFeedbackInfo();
            ReadFeedback();
            Organize();
        }
        public void SetRunSelected(bool sel)
        {
            IsRunSelected = sel;
            IsSelected = IsVersionSelected && IsRunSelected && IsLabSelected;
        }
        public void SetLabSelected(bool sel)
        {
            IsLabSelected = sel;
            IsSelected = IsVersionSelected && IsRunSelected && IsLabSelected;
        }
        public void SetVersionSelected(bool sel)
        {
            IsVersionSelected = sel;
            IsSelected = IsVersionSelected && IsRunSelected && IsLabSelected;
        }
        public void Add_Vertex(Vertex v)
        {
            vertices.Add(v);
        }
        public void Add_Track(Track tr)
        {
            tracks.Add(tr);
        }        
        public Segment ReadSegment(Line line, ref Track tr)
        {
            return new Segment(line, ref tr);
        }
        
        /// <summary>
        /// CheckNextLine peeks without moving the cursor, so the track stops at the first
        /// non-segment line and leaves that line for ReadFeedback.
        /// </summary>
        public Track ReadTrack(Line line)
        {

            Track temp_track = new Track(line);
            while (feedback.CheckNextLine() == Line.Line_Type.Segment)
            {
                temp_track.Add_Segment(ReadSegment(feedback.GetNextLine(), ref temp_track));

            }
           
            return temp_track;
        }
        public Vertex ReadVertex(Line line)
        {
            return new Vertex(line);
        }
        /// <summary>
        /// Only Vertex and Track lines create objects; any other line type is consumed and dropped
        /// by the switch. The loop stops when the peek reports End, which Feedback also returns
        /// once every line has been used.
        /// </summary>
        public void ReadFeedback()
        {
            while (feedback.CheckNextLine() != Line.Line_Type.End)
            {
                Line line = feedback.GetNextLine();
                switch (line.Type)
                {
                    case Line.Line_Type.Vertex:
                        Add_Vertex(ReadVertex(line));
                        break;
                    case Line.Line_Type.Track:
                        Add_Track(ReadTrack(line));
                        break;
                }
            }
        }
        /// <summary>
        /// Writes vertex lines, then track lines, and closes the file in finally even if a write
        /// throws.
        /// </summary>
        public void Write(string file_path)
        {
            StreamWriter sw = new StreamWriter(file_path);
            try
            {
                foreach (Vertex v in vertices)
                {
                    v.Write(ref sw);
                }
                foreach (Track t in tracks)
                {
                    t.Write(ref sw);
                }
            }
            finally
            {
                sw.Close();
            }
        }
        /// <summary>
        /// Writes five space-terminated fields with no line end: brick, event, reconstruction,
        /// interaction code and version. The code is 1 for CC, 0 for NC and -1 otherwise, so a name
        /// that failed to parse yields -1 -1 -1 -1 -1.
        /// </summary>
        public void WriteSummary(ref StreamWriter sw)
        {   string temp;
            temp = brick_number + " " + event_number + " " + reconstruction + " ";
            if (interaction_type == type.CC)
                temp += "1 ";
            else
                if (interaction_type == type.NC)
                    temp += "0 ";
                else
                    temp += "-1 ";
            temp += version + " ";
            sw.Write(temp);
        }
        /// <summary>
        /// Links each track to vertices by ID. If a track's ID_DOWNVTX matches, the track joins
        /// that vertex's up_tracks; if its ID_UPVTX matches, it joins down_tracks. Every matching
        /// vertex is added to, but when IDs repeat, the last match wins for DownVtx and UpVtx. With
        /// no match, those links are left as Track set them.
        /// </summary>
        public void Organize()
        {
            for (int i=0; i < tracks.Count ; i++)
            {
                Track tr = tracks[i];
                for (int j = 0; j < vertices.Count; j++)
                {
                    Vertex v = vertices[j];
                    if (tr.ID_DOWNVTX == v.ID_VERTEX)
                    {
                        tr.DownVtx = v;
                        v.Add_UpTrack(ref tr);
                    }
                    if (tr.ID_UPVTX == v.ID_VERTEX)
                    {
                        tr.UpVtx = v;
                        v.Add_DownTrack(ref tr);
                    }
                }
            }
        }

        /// <summary>
        /// Integer-divides the event number by 10^9 and adds the quotient to 2000, except that a
        /// quotient of 0 maps to 2008. For 11000000001 the quotient is 11, giving 2011; for 5000 it
        /// is 0, giving 2008. Inputs -1 and 0 return -1.
        /// </summary>
        public static int ConvertRun(long n_ev)
        {
            if (n_ev == -1 || n_ev == 0)
                return -1;
            int year = Convert.ToInt32(n_ev / 1000000000);
            switch (year)
            {
                case 0: return 2008;
                default: return 2000 + year;
            }

        }
        /// <summary>
        /// Integer-divides the reconstruction number by 10^15 and maps the quotient to a
        /// laboratory: 2000000000000123 gives 2 and so LYON. Quotients not listed, such as 8 or 10,
        /// give NO_LAB.
        /// </summary>
        public static AllFeedbacks.lab ConvertLab(long rec)
        {
            int lab = Convert.ToInt32(rec / 1000000000000000);
            switch (lab)
            {
                
                case 1: return AllFeedbacks.lab.SALERNO;
                case 2: return AllFeedbacks.lab.LYON;
                case 3: return AllFeedbacks.lab.NAGOYA;
                case 4: return AllFeedbacks.lab.BARI;
                case 5: return AllFeedbacks.lab.BERN;
                case 6: return AllFeedbacks.lab.NAPOLI;
                case 7: return AllFeedbacks.lab.BOLOGNA;
                case 9: return AllFeedbacks.lab.LNGS;
                case 11: return AllFeedbacks.lab.ROMA;
                case 12: return AllFeedbacks.lab.LNF;
                case 13: return AllFeedbacks.lab.PADOVA;
                case 14: return AllFeedbacks.lab.DUBNA;
                case 15: return AllFeedbacks.lab.LEBEDEV;
                case 51: return AllFeedbacks.lab.BAM;
                case 52: return AllFeedbacks.lab.BMM;
                case 54: return AllFeedbacks.lab.LNGS_DEVELOPMENT;
                case 81: return AllFeedbacks.lab.CENTRAL_DB_ITALY;
                case 82: return AllFeedbacks.lab.FRANCE;
                default: return AllFeedbacks.lab.NO_LAB;


            }
        }
        /// <summary>
        /// Matches the enum names exactly and case-sensitively; anything else, including lower
        /// case, gives NO_LAB.
        /// </summary>
        public static AllFeedbacks.lab ConvertLab(string str)
        {
            switch (str)
            {
                case "SALERNO": return AllFeedbacks.lab.SALERNO;
                case "LYON": return AllFeedbacks.lab.LYON;
                case "NAGOYA": return AllFeedbacks.lab.NAGOYA;
                case "BARI": return AllFeedbacks.lab.BARI;
                case "BERN": return AllFeedbacks.lab.BERN;
                case "NAPOLI": return AllFeedbacks.lab.NAPOLI;
                case "BOLOGNA": return AllFeedbacks.lab.BOLOGNA;
                case "LNGS": return AllFeedbacks.lab.LNGS;
                case "ROMA": return AllFeedbacks.lab.ROMA;
                case "LNF": return AllFeedbacks.lab.LNF;
                case "PADOVA": return AllFeedbacks.lab.PADOVA;
                case "DUBNA": return AllFeedbacks.lab.DUBNA;
                case "LEBEDEV": return AllFeedbacks.lab.LEBEDEV;
                case "BAM": return AllFeedbacks.lab.BAM;
                case "BMM": return AllFeedbacks.lab.BMM;
                case "LNGS_DEVELOPMENT": return AllFeedbacks.lab.LNGS_DEVELOPMENT;
                case "CENTRAL_DB_ITALY": return AllFeedbacks.lab.CENTRAL_DB_ITALY;
                case "FRANCE": return AllFeedbacks.lab.FRANCE;
                default: return AllFeedbacks.lab.NO_LAB;
            }
        }
        /// <summary>
        /// Splits the file name on '_' and '.'. Part 0 after five characters is the brick, part 1
        /// after five is the event number, part 2 after four is the reconstruction, part 3 is the
        /// interaction type, part 4 after four is a dd-MMM-yy date, and part 5 after seven is the
        /// version. Lab and run are derived from the reconstruction and event numbers rather than
        /// read from parts of their own.
        /// </summary>
        public void GetFeedbackInfo()
        {
            name = feedback.feedback.Name;
            
            try
            {
                string[] args;
                char[] sep = { '_', '.' };
                args = name.Split(sep);
                brick_number = Convert.ToInt32(args[0].Substring(5));
                event_number = Convert.ToInt64(args[1].Substring(5));
                reconstruction = Convert.ToInt64(args[2].Substring(4));
                laboratory = Event.ConvertLab(reconstruction);
                run = Event.ConvertRun(event_number);
                

                // An unrecognised type part is not a failure; it just gives UNKNOWN.
                if (args[3] == "typeCC")
                    interaction_type = type.CC;
                else
                    if (args[3] == "typeNC")
                        interaction_type = type.NC;
                    else
                        interaction_type = type.UNKNOWN;


                date = DateTime.ParseExact(args[4].Substring(4), "dd-MMM-yy", CultureInfo.InvariantCulture);
                version = Convert.ToInt64(args[5].Substring(7));
                usernameformat = false;
            }
            catch
            {
                // Any failure, such as too few parts or a non-numeric field, resets every field,
                // including those already parsed, and sets usernameformat so reports show the raw
                // name.
                brick_number = -1;
                event_number = -1;
                reconstruction = -1;
                laboratory = AllFeedbacks.lab.NO_LAB;
                run = -1;
                interaction_type = type.UNKNOWN;
                date = new DateTime();
                version = -1;
                usernameformat = true;
            }
        }
        /// <summary>
        /// Error-free events return an empty string and add nothing to a report. Otherwise the
        /// result is a header, either the raw name or the decoded brick, event and reconstruction,
        /// followed by one tab-indented line per error.
        /// </summary>
        public string WriteReport()
        {
            string result = "";
            if (errors.Count != 0)
            {
                result += "---------------------------------------------------------------------------------------------";
                if (usernameformat)
                {
                    result += "\r\n" + name + "\r\n\r\n";
                }
                else
                {
                    result += "\r\nBrick: " + brick_number.ToString() + "\tEvent: " + event_number.ToString() + "\t Reconstruction: " + reconstruction.ToString() + "\r\n\r\n";
                }
                foreach (Error e in errors)
                {
                    result += "\t" + e.Write() + "\r\n";
                }
                result += "\r\n";
            }
            return result;
        }
    }
}
