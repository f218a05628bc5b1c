/*
 * Row of RMIEntities.Phones that GetImage looks up by key. BID and MID hold keys rather than
 * names, and Photo is a path relative to the site root that GetImage reads.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class Phone
    {
        public Nullable<int> PID { get; set; }
        public Nullable<int> BID { get; set; }
        public Nullable<int> MID { get; set; }
        public Nullable<int> Ram { get; set; }
        public Nullable<int> Storage { get; set; }
        public Nullable<int> PrePrices { get; set; }
        public Nullable<int> CurrPrices { get; set; }
        public string Photo { get; set; }
        public string Descriptions { get; set; }
    }
}
