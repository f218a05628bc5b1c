/*
 * Category row of RMIEntities.Categories, returned by GetCategories in CID order.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class Category
    {
        public Nullable<int> CID { get; set; }
        public string CName { get; set; }
        public string Descriptions { get; set; }
    }
}
