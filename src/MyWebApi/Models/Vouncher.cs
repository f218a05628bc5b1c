/*
 * Row of RMIEntities.Vounchers tying an SID and a PID to a Vname. It holds a text StartDate,
 * Prepaid, TotalMonth, PayPrMonth, TotalAmt and Description, and every number is nullable.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class Vouncher
    {
        public Nullable<int> VID { get; set; }
        public Nullable<int> SID { get; set; }
        public string Vname { get; set; }
        public string StartDate { get; set; }
        public Nullable<int> PID { get; set; }
        public Nullable<int> Prepaid { get; set; }
        public Nullable<int> TotalMonth { get; set; }
        public Nullable<int> PayPrMonth { get; set; }
        public Nullable<int> TotalAmt { get; set; }
        public string Description { get; set; }
    }
}
