using System;
namespace LibFeedback
{
    /*
     * Class used to classify coming from the feedbacks
     * 
     */
    public class Line
    {
        //Costructor
        public Line(int n, string str)
        {
            // Line numbers are kept as given; -1 marks the end sentinel, which SetType requires
            // before it accepts END.
            line_number = n;
            // Runs of spaces or tabs collapse, so a blank or whitespace-only line gives zero
            // fields and is classed Wrong.
            content = str.Split(separetor,StringSplitOptions.RemoveEmptyEntries);
            SetType();

        }
        /*
         * Enumeration and properties
         * 
         */ 
        static char[] separetor = { ' ', '\t' };
        public enum Line_Type{Segment=1,Track,Vertex,Wrong,End};
        public int line_number;
        public string[] content;
        public Line_Type Type;

        /*
         * Method that sets the Line Type from the number of element
         * in a splitted line
         * 
         */ 
        void SetType()
        {
           
            // A line reading END is classed End only when built with number -1; a real file line
            // saying END is classed Wrong.
            if(content.Length==1 && content[0]=="END" && line_number==-1) 
            {
                Type = Line_Type.End;
            }
            else
            switch (content.Length )
            {
                // Type rests only on the field count: 9 fields is a segment, 27 a track, 10 a
                // vertex, anything else Wrong.
                case 9:
                       Type= Line_Type.Segment;
                   break;
                case 27:
                      Type=Line_Type.Track;
                   break;
                case 10:
                      Type=Line_Type.Vertex;
                   break;
                default:
                   Type=Line_Type.Wrong ;
                   break;
            }
            

           
        }

        
             
    } //End Line
}
