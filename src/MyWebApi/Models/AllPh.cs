/*
 * Phone details with the brand as a name rather than an ID: model, RAM, storage, earlier and
 * current prices, a photo path and descriptions.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class AllPh
    {
        public string BName { get; set; }
        public string Model { get; set; }
        public Nullable<int> Ram { get; set; }
        public Nullable<int> Storage { get; set; }
        public Nullable<int> PrePrices { get; set; }
        public Nullable<int> CurrPrices { get; set; }
        public string Photo { get; set; }
        public string Descriptions { get; set; }
    }
}
