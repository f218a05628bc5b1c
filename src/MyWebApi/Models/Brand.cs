/*
 * Brand row of RMIEntities.Brands, listed by GetBrands in BID order.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class Brand
    {
        public Nullable<int> BID { get; set; }
        public string BName { get; set; }
        public string Descriptions { get; set; }
    }
}
