/*
 * Row of RMIEntities.SuIncomeHistories that GetSuIncomeHistory filters by SID: VID, text
 * StartDate, Mname and Income.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class SuIncomeHistory
    {
        public Nullable<int> VID { get; set; }
        public Nullable<int> SID { get; set; }
        public string StartDate { get; set; }
        public string Mname { get; set; }
        public Nullable<int> Income { get; set; }
    }
}
