/*
 * Holds one home listing, with one property for each Homes column that the controller reads and
 * writes. The two constructors either fill every field from arguments or set placeholder values.
 */
namespace MyWebAPI.Models
{
    public class Home
    {
        public int HomeID { get; set; }
        public string Owner { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }
        public int Price { get; set; }
        public int SquareFeet { get; set; }
        public int NumBedrooms { get; set; }
        public int NumBathrooms { get; set; }
        public int YearBuilt { get; set; }
        public string Image { get; set; }
        public string Availability { get; set; }
        public string Category { get; set; }
        public int ZipCode { get; set; }
        /// <summary>
        /// JSON binding calls this constructor, so a property missing from a request keeps its
        /// placeholder: "No Owner" for text, 0 for numbers.
        /// </summary>
        public Home()
        {
            this.HomeID = 0;
            this.Owner = "No Owner";
            this.Address = "No Address";
            this.Description = "No Description";
            this.Price = 0;
            this.SquareFeet = 0;
            this.NumBedrooms = 0;
            this.NumBathrooms = 0;
            this.YearBuilt = 0;
            this.Image = "No Image Link";
            this.Availability = "No Availability";
            this.Category = "No Category";
            this.ZipCode = 0;
        }
        /// <summary>
        /// Each argument is stored exactly as given, so null strings stay null here.
        /// </summary>
        public Home(int homeID, string owner, string address, string description, int price, int squarefeet, int numBedrooms, int numBathrooms, int yearBuilt, string image, string availability, string category, int zipcode)
        {
            this.HomeID = homeID;
            this.Owner = owner;
            this.Address = address; 
            this.Description = description;
            this.Price = price;
            this.SquareFeet = squarefeet;
            this.NumBedrooms = numBedrooms;
            this.NumBathrooms = numBathrooms;
            this.YearBuilt = yearBuilt;
            this.Image = image;
            this.Availability = availability;
            this.Category = category;
            this.ZipCode = zipcode;
        }
    }
}
