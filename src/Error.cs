using System;

namespace LibFeedback
{
    /// <summary>
    /// Holds one reported problem: which check failed, how severe it is, and which vertex, track or
    /// segment it concerns. It also turns that into a readable message.
    /// </summary>
    public class Error
    {
        /// <summary>
        /// The prefixes group the checks by the element named in their descriptions: SEG for
        /// segment, TRK for track, VTX for vertex and EVE for event. Each value's name is printed
        /// as-is by Write through ToString, so renaming a member changes the output text.
        /// </summary>
        public enum error_type
        {
            SEG_TRACKTYPE_WRONG, 
            SEG_TRACKMODE_WRONG, 
            SEG_GRAINS_WRONG, 
            SEG_TRACKMODE_GRAINS_WRONG, 
            SEG_GRAINS_TRACKMODE_WRONG,

            TRK_MANUAL_WRONG, 
            TRK_PARTICLE_WRONG, 
            TRK_SCANBACK_WRONG, 
            TRK_DARKNESS_WRONG, 
            TRK_OUTOFBRICK_WRONG, 
            TRK_LASTPLATE_WRONG, 
            TRK_DECAYSEARCH_WRONG, 
            TRK_N_SEGMENTS_WRONG,
            TRK_LOWMOMENTUM_FLAG_WRONG,
            TRK_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX_FOUND,
            TRK_PRIMARYVERTEXTRACK_FLAG_WRONG,
            TRK_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX_FOUND,
            TRK_EPAIR_ATTACHED_TO_PRIMARYVERTEX_FOUND,
            TRK_SUSPECT_R_FOUND,
            TRK_SUSPECT_IP_FOUND,
            VTX_ISPRIMARY_WRONG, 
            VTX_ISCHARM_WRONG, 
            VTX_ISTAU_WRONG, 
            VTX_OUTOFBRICK_WRONG, 
            VTX_N_UPTRACKS_WRONG, 
            VTX_N_DOWNTRACKS_WRONG, 
            VTX_PRIMARY_UP_TRACKS, 
            VTX_NO_TRACKS, 
            VTX_OUT_OF_BRICK, 
            VTX_VERY_OUT_OF_BRICK, 
            EVE_VERTEX_EXPECTED, 
            EVE_PRIMARY_VERTEX_EXPECTED, 
            EVE_TOO_MANY_PRIMARY_VERTEX_FOUND,
            EVE_CC_NO_MUON_FOUND, 
            EVE_NC_MUON_FOUND, 
            EVE_TOO_MANY_MOUNS_FOUND, 
            EVE_NO_EVENT_NUMBER };

        /// <summary>
        /// Write prints the member name, so output lines start with "ERROR:" or "WARNING:".
        /// </summary>
        public enum error_level
        {
            ERROR, 
            WARNING
        }

        /// <summary>
        /// Stored from the constructor, but Write and the other formatting methods here don't read
        /// it.
        /// </summary>
        public Line line;
        public error_type type;
        public error_level level;
        /// <summary>
        /// An id of -1 means "not set". GetWrongElement checks the three ids against -1 to pick
        /// which element to name.
        /// </summary>
        public int vtx_id;
        public int trk_id;
        public int seg_id;

        /// <summary>
        /// Copies every argument into its field without checking it. Pass -1 for any id that
        /// doesn't apply, since only -1 counts as absent.
        /// </summary>
        public Error(Line l, error_type er, error_level el, int id_v, int id_t, int id_s)
        {
            this.line = l;
            this.type = er;
            this.level = el;
            this.vtx_id = id_v;
            this.trk_id = id_t;
            this.seg_id = id_s;
        }

        /// <summary>
        /// Builds one output line from the level, the type name, the element label, seven spaces
        /// and the description. Replacing each CRLF with two spaces keeps multi-line descriptions
        /// on a single line. For example, a WARNING of type VTX_OUT_OF_BRICK with vtx_id 3 gives
        /// "WARNING: VTX_OUT_OF_BRICK Vertex: 3       Vertex could be out of brick".
        /// </summary>
        public string Write()
        {
            return (level.ToString() + ": "+ type.ToString() + " " + this.GetWrongElement() + "       " + this.GetDescription().Replace("\r\n", "  "));
        }

        /// <summary>
        /// Picks the first id that is set, in the order vertex, then segment, then track. A vertex
        /// id therefore hides any track or segment id. For example, vtx_id -1, seg_id 12 and trk_id
        /// 7 give "Segment Plate: 12 of track 7". Here seg_id is shown as a plate number and trk_id
        /// as its owning track. When all three ids are -1, the label is empty.
        /// </summary>
        public string GetWrongElement()
        {
            // The vertex id is tested first, so an error carrying both a vertex id and a track id
            // is labelled as the vertex.
            if (this.vtx_id != -1)
            {
                return ("Vertex: "+this.vtx_id);
            }
            else if (this.seg_id != -1)
            {
                // A segment label always includes trk_id, even when trk_id is -1.
                return ("Segment Plate: " + this.seg_id + " of track " + this.trk_id);
            }
            else if (this.trk_id != -1)
            {
                return ("Track: " + this.trk_id);               
            }
            else return "";
        }

        /// <summary>
        /// Maps each error_type to fixed help text. Texts that list allowed values separate the
        /// lines with CRLF, which Write later flattens into two spaces. Every declared enum member
        /// has its own case, so the result is empty only for values outside the declared members,
        /// such as an arbitrary integer cast to error_type.
        /// </summary>
        public string GetDescription()
        {
            switch (this.type)
            {               
                case error_type.SEG_TRACKTYPE_WRONG: return ("Possible Segment TRACKTYPE values are:\r\nB - basetrack\r\nU - top microtrack\r\nD - bottom microtrack");
                case error_type.SEG_TRACKMODE_WRONG: return ("Possible Segment TRACKMODE values are:\r\nA - automatic\r\nS - scanback\r\nM - manual");
                case error_type.SEG_GRAINS_WRONG: return ("Possibile Segment GRAINS values are:\r\n0 - manual segment\r\nn - (1 < n <=30) no manual segment");
                case error_type.SEG_TRACKMODE_GRAINS_WRONG: return ("Segment with 0 GRAINS value must be flagged as manual");
                case error_type.SEG_GRAINS_TRACKMODE_WRONG: return ("Segment with GRAINS value different from 0 cannot be flagged as manual");

                case error_type.TRK_MANUAL_WRONG: return ("Possible Track MANUAL values are:\r\nN - automatic\r\nY - manually added");
                case error_type.TRK_SCANBACK_WRONG: return("Possible Track SCANBACK values are:\r\nN - not scanback\r\nY - scanback");
                case error_type.TRK_PARTICLE_WRONG: return("Possible Track PARTICLE values are:\r\nMUON\r\nCHARM\r\nELECTRON\r\nE-PAIR\r\nTAU\r\nnull");
                case error_type.TRK_DARKNESS_WRONG: return("Possible Track DARKNESS values are:\r\nMIP\r\nBLACK\r\nGREY");
                case error_type.TRK_DECAYSEARCH_WRONG: return("Possible Track DECAYSEARCH values are:\r\nPRIMARY\r\nE+E-\r\nLOWP\r\nSF TODO\r\nSF DONE");
                case error_type.TRK_N_SEGMENTS_WRONG: return("Track SEGMENTS value does not correspond to the number of segments");                
                case error_type.TRK_OUTOFBRICK_WRONG: return("Possible Track OUTOFBRICK values are:\r\nPASSING_THROUGH\r\nEDGE_OUT\r\nN"); 
                case error_type.TRK_LASTPLATE_WRONG: return("Possible Track LASTPLATE values are:\r\n1 - passing through\r\nn - (1 < n <= 57) edge out\r\n0 - other"); 
                case error_type.TRK_LOWMOMENTUM_FLAG_WRONG: return "Low Momentum track must have RMSSLOPEL or RMSSLOPEL larger than 0.02";
                case error_type.TRK_LOWMOMENTUM_ATTACHED_TO_PRIMARYVERTEX_FOUND: return "Low Momentum track cannot be attached to a primary vertex with n_prong >2";
                case error_type.TRK_PRIMARYVERTEXTRACK_FLAG_WRONG: return "PrimaryVertexTracks must have RMSSLOPEL and RMSSLOPEL smaller than 0.02";
                case error_type.TRK_PRIMARYVERTEXTRACK_NOT_ATTACHED_TO_PRIMARYVERTEX_FOUND: return "PrimaryVertexTracks must be attached to primary vertex";
                case error_type.TRK_EPAIR_ATTACHED_TO_PRIMARYVERTEX_FOUND: return "E-pair tracks cannot be attached to primary vertex";
                case error_type.TRK_SUSPECT_R_FOUND: return "PrimaryVertexTracks with R larger than 5 are suspected to have a kink";
                case error_type.TRK_SUSPECT_IP_FOUND: return "PrimaryVertexTracks with IP larger 10 micron are suspected to be produced by a decay";

                case error_type.VTX_ISCHARM_WRONG: return("Possible Vertex IS_CHARM values are:\r\nY\r\nN");
                case error_type.VTX_ISPRIMARY_WRONG: return("Possible Vertex IS_PRIMARY values are:\r\nY\r\nN");
                case error_type.VTX_ISTAU_WRONG: return("Possible Vertex IS_TAU values are:\r\nY\r\nN");
                case error_type.VTX_N_DOWNTRACKS_WRONG: return("Vertex NDOWN value does not correspond to the number downstream tracks");
                case error_type.VTX_N_UPTRACKS_WRONG: return("Vertex NUP value does not correspond to the number upstream tracks");
                case error_type.VTX_OUTOFBRICK_WRONG: return("Possible Vertex OUTOFBRICK values are:\r\nDEAD_MATERIAL\r\nN");
                case error_type.VTX_PRIMARY_UP_TRACKS: return "Primary Vertex cannot have upstream tracks";
                case error_type.VTX_NO_TRACKS: return "Vertex cannot have any attached tracks"; 
                case error_type.VTX_OUT_OF_BRICK: return "Vertex could be out of brick";
                case error_type.VTX_VERY_OUT_OF_BRICK: return "Vertex is out of brick";

                case error_type.EVE_CC_NO_MUON_FOUND: return "CC Event without muon";
                case error_type.EVE_TOO_MANY_MOUNS_FOUND: return "CC Event with more than one muon";                
                case error_type.EVE_NC_MUON_FOUND: return "NC Event with muon";
                case error_type.EVE_PRIMARY_VERTEX_EXPECTED: return "Primary Vertex expected for n>0 vertices event ";
                case error_type.EVE_TOO_MANY_PRIMARY_VERTEX_FOUND: return "Only one vertex can be primary";
                case error_type.EVE_VERTEX_EXPECTED: return "Vertex expected for no passing through event";
                case error_type.EVE_NO_EVENT_NUMBER: return "No Event Number";
                                
                // Reached only by values outside the declared enum members. The empty string keeps
                // Write from failing on them.
                default: return "";
            }
        }        
    }
}
