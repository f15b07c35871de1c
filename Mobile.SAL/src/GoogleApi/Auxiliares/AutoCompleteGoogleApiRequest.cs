/*
 * Data shapes for Google Places and Geocoding JSON responses, with property names matching the
 * JSON keys so a deserializer can fill them by name. AutoCompleteGoogleApiRequest is what
 * IEndereco.GetSugestoesEndereco returns: a predictions array and a status string. The other types
 * are nested pieces of results, such as coordinates, map boxes, opening hours and matched-text
 * spans.
 */
namespace Mobile.SAL.GoogleApi.Auxiliares
{
    /// <summary>
    /// Bounds and Viewport have the same shape: a box given by its northeast and southwest corners.
    /// </summary>
    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    public class Location
    {
        /// <summary>
        /// Degrees as float, which keeps about seven significant digits.
        /// </summary>
        public float lat { get; set; }
        public float lng { get; set; }
    }

    public class Viewport
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    public class Northeast
    {
        public float lat { get; set; }
        public float lng { get; set; }
    }

    public class Southwest
    {
        public float lat { get; set; }
        public float lng { get; set; }
    }

    public class Opening_Hours
    {
        public bool open_now { get; set; }
    }

    public class Plus_Code
    {
        public string compound_code { get; set; }
        public string global_code { get; set; }
    }

    public class Main_Text_Matched_Substrings
    {
        /// <summary>
        /// Offset is where a matched span starts in the prediction text, and length is how many
        /// characters it covers.
        /// </summary>
        public int length { get; set; }
        public int offset { get; set; }
    }

    public class Matched_Substrings
    {
        public int length { get; set; }
        public int offset { get; set; }
    }

    /// <summary>
    /// One segment of a prediction's description, with offset giving where it starts.
    /// </summary>
    public class Term
    {
        public int offset { get; set; }
        public string value { get; set; }
    }
}

namespace Mobile.SAL.GoogleApi
{
    public class AutoCompleteGoogleApiRequest
    {
        /// <summary>
        /// Filled by deserializing the autocomplete call's JSON response.
        /// </summary>
        public Auxiliares.Prediction[] predictions { get; set; }
        public string status { get; set; }
    }
}
