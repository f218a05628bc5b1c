/*
 * Row of RMIEntities.IndividualVounchers: an SVID with Vname, text PayDate, PayAmount and
 * Description.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class IndividualVouncher
    {
        public Nullable<int> SVID { get; set; }
        public string Vname { get; set; }
        public string PayDate { get; set; }
        public Nullable<int> PayAmount { get; set; }
        public string Description { get; set; }
    }
}
