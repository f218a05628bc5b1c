/*
 * Row of RMIEntities.PModels: an MID key with Mname and descriptions.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class PModel
    {
        public Nullable<int> MID { get; set; }
        public string Mname { get; set; }
        public string Descriptions { get; set; }
    }
}
