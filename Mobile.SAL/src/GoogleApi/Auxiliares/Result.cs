namespace Mobile.SAL.GoogleApi.Auxiliares
{
    /// <summary>
    /// One place or address of the map service's geocode, details and nearby responses. Property
    /// names are lowercase to match the JSON field names.
    /// </summary>
    public class Result
    {
        public Address_Components[] address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public string[] types { get; set; }
        public string name { get; set; }
        public string vicinity { get; set; }
        public string icon { get; set; }
        public string place_id { get; set; }
    }

    public class Address_Components
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public string[] types { get; set; }
    }

    public class Geometry
    {
        public Location location { get; set; }
        public Viewport viewport { get; set; }
    }

    /// <summary>
    /// One autocomplete suggestion; place_id is resolved to a full address by place details.
    /// </summary>
    public class Prediction
    {
        public string description { get; set; }
        public string place_id { get; set; }
        public string[] types { get; set; }
        public Matched_Substrings[] matched_substrings { get; set; }
        public Term[] terms { get; set; }
    }
}
