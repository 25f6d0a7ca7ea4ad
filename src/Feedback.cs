/*
 * Holds a feedback file's lines in memory and hands them out as Line objects through a cursor:
 * GetNextLine consumes a line, CheckNextLine peeks, and GetLineN reads any index without moving
 * the cursor.
 */
using System;
using System.IO;

namespace LibFeedback
{
    public class Feedback
    {
        public FileInfo feedback;
        public string[] line_content;
        public int index = 0;

        public Feedback(string file_path)
        {
            feedback = new FileInfo(file_path);
            line_content = File.ReadAllLines(feedback.FullName);
        }
        /// <summary>
        /// Past the last line it returns a Line numbered -1 with content END and leaves index
        /// unchanged, so repeated calls keep returning that line.
        /// </summary>
        public Line GetNextLine()
        {
            if (!(index == line_content.Length))
            {
                Line l = new Line(index, line_content[index]);
                index++;
                return l;
            }
            else
            {
                Line l = new Line(-1, "END");
                return l;
            }
        }
        public Line GetLineN(int N)
        {
            if(N < line_content.Length)
            return new Line(N, line_content[N]);
            else
                return new Line(-1, "END");
        }
        public Line.Line_Type CheckNextLine()
        {
            if (!(index == line_content.Length))
            {
                Line templine = new Line(index, line_content[index]);
                return templine.Type;
            }
            else
            {

                return Line.Line_Type.End;
            }
        }
       

    }
}
