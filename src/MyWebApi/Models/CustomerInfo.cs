/*
 * Row of RMIEntities.CustomerInfoes that GetMainInfo filters by SID. It has the MainVouncher_temp
 * fields plus RemainMonth, TotAlreadyMonth and TotAlreadyPayAmt. StartDate is kept as text, and
 * every number may be null.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class CustomerInfo
    {
        public Nullable<int> VID { get; set; }
        public Nullable<int> SID { get; set; }
        public string StartDate { get; set; }
        public string Vname { get; set; }
        public string Mname { get; set; }
        public Nullable<int> Amount { get; set; }
        public Nullable<int> TotalMonth { get; set; }
        public Nullable<int> PayPrMonth { get; set; }
        public Nullable<int> RemainMonth { get; set; }
        public Nullable<int> TotAlreadyMonth { get; set; }
        public Nullable<int> TotAlreadyPayAmt { get; set; }
        public string Description { get; set; }
    }
}
