/*
 * Row of RMIEntities.SuIncomes; GetLogin sums Income over all rows of one SID, and null values add
 * nothing.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class SuIncome
    {
        public Nullable<int> SIID { get; set; }
        public Nullable<int> SID { get; set; }
        public string Date { get; set; }
        public Nullable<int> VID { get; set; }
        public Nullable<int> Income { get; set; }
    }
}
