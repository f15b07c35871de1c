/*
 * Plain data shapes for a profile and a friend list. FacebookProfile nests a Location, Friends
 * wraps a list of Friend, and each Friend nests a Summary with a total count.
 */
using System;
using System.Collections.Generic;

namespace Atendimento.Model.Auxiliares
{
    public class FacebookProfile
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public string Religion { get; set; }
        public DateTime birthday { get; set; }
        public Location Location { get; set; }
        public bool IsVerified { get; set; }
    }

    public class Friends
    {
        public List<Friend> Data { get; set; }
    }

    public class Friend
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public Summary Summary { get; set; }
    }

    public class Location
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }


    public class Summary
    {
        /// <summary>
        /// Only TotalCount has an explicit JSON name; the other properties depend on Newtonsoft's
        /// default, case-insensitive name matching.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("total_count")]
        public long TotalCount { get; set; }
        public string Id { get; set; }
    }
}
