/*
 * Row of RMIEntities.SuOutcomes; GetLogin subtracts the summed Outcome per SID, and
 * GetSuOutcomeHistory lists the rows.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class SuOutcome
    {
        public Nullable<int> SOID { get; set; }
        public Nullable<int> SID { get; set; }
        public string Date { get; set; }
        public Nullable<int> Outcome { get; set; }
        public string Description { get; set; }
    }
}
