/*
 * SupplierID key with a PhList string, read and written by PhoneController.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class Supplier
    {
        public Nullable<int> SupplierID { get; set; }
        public string PhList { get; set; }
    }
}
