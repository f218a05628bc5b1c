/*
 * Serves REST endpoints under api/Homes that add, list, filter, fetch, update and delete rows of
 * the Homes table. Every action except Test creates its own DBConnect, runs one SQL statement
 * through it and, for reads, copies each row of the first returned table into a Home field by
 * field. Writes pass the affected-row count from DoUpdateUsingCmdObj or DoUpdate through a bool,
 * where any positive count is true. Nothing is shared between requests except the database itself.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.Http;
using MyWebAPI.Models;

namespace MyWebAPI.Controllers
{
    /// <summary>
    /// Each action's route is appended to this prefix, so "AddHome" is reached at
    /// api/Homes/AddHome.
    /// </summary>
    [RoutePrefix("api/Homes")]
    public class HomesController : ApiController
    {
        /// <summary>
        /// A GET to api/Homes itself lands here and returns a fixed string without touching the
        /// database.
        /// </summary>
        [HttpGet, Route("")]
        public string Test()
        {
            return("Api Books route /api/Homes successfully working");
        }
        [HttpPost, Route("AddHome")]
        public bool Post([FromBody]Home theHome)
        {
            // The connection object is created here but not opened; DoUpdateUsingCmdObj opens and
            // closes it around the single statement.
            DBConnect DB = new DBConnect();
            SqlCommand objCommand = new SqlCommand();
            // The client supplies HomeID itself, and every value travels as a named parameter
            // rather than inside the SQL text.
            objCommand.CommandText = "INSERT INTO Homes (HomeID, Owner, Address, Description, Price, SquareFeet, NumBedrooms, NumBathrooms, YearBuilt, Image, Availability, Category, ZipCode) VALUES (" +
                "@HomeID, @Owner, @Address, @Description, @Price, @SquareFeet, @NumBedrooms, @NumBathrooms, @YearBuilt, @Image, @Availability, @Category, @ZipCode)";
            objCommand.Parameters.AddWithValue("@HomeID", theHome.HomeID);
            // JSON binding starts from the parameterless Home constructor, so an omitted string
            // keeps its placeholder and only an explicit JSON null arrives as null. SqlClient
            // treats a parameter whose value is C# null as not supplied and the command fails, so
            // null becomes an empty string.
            objCommand.Parameters.AddWithValue("@Owner", theHome.Owner ?? "");
            objCommand.Parameters.AddWithValue("@Address", theHome.Address ?? "");
            objCommand.Parameters.AddWithValue("@Description", theHome.Description ?? "");
            // Numeric properties are ints and can't be null; an omitted number stays 0 from the
            // constructor.
            objCommand.Parameters.AddWithValue("@Price", theHome.Price);
            objCommand.Parameters.AddWithValue("@SquareFeet", theHome.SquareFeet);
            objCommand.Parameters.AddWithValue("@NumBedrooms", theHome.NumBedrooms);
            objCommand.Parameters.AddWithValue("@NumBathrooms", theHome.NumBathrooms);
            objCommand.Parameters.AddWithValue("@YearBuilt", theHome.YearBuilt);
            objCommand.Parameters.AddWithValue("@Image", theHome.Image ?? "");
            objCommand.Parameters.AddWithValue("@Availability", theHome.Availability ?? "");
            objCommand.Parameters.AddWithValue("@Category", theHome.Category ?? "");
            objCommand.Parameters.AddWithValue("@ZipCode", theHome.ZipCode);
            // This holds the rows inserted, normally 1, or -1 when DoUpdateUsingCmdObj caught an
            // exception.
            int nums = DB.DoUpdateUsingCmdObj(objCommand);

            // A return of 0 and a return of -1 both map to false, so the caller can't tell a
            // failed insert from one that changed nothing.
            if (nums > 0)
                return true;
            else
                return false;

        }
        [HttpGet, Route("GetHomes")]
        public List<Home> GetHomes()
        {
            DBConnect DB = new DBConnect();
            // Both the unfiltered query and the mapping below look columns up by name, so column
            // order in the table doesn't matter.
            DataSet ds = DB.GetDataSet("SELECT * FROM Homes");
            List<Home> homes = new List<Home>();
            // An empty Homes table yields an empty list, not null.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                Home anHome = new Home();

                DataRow ar = ds.Tables[0].Rows[i];
                // Numbers go through ToString then int.Parse: 2005 becomes "2005" and then 2005
                // again. A NULL value becomes "" and int.Parse throws, which fails the whole
                // request.
                anHome.HomeID = int.Parse(ar["HomeID"].ToString());
                // A NULL text column becomes an empty string here, not the "No Owner" placeholder
                // from the constructor.
                anHome.Owner = ar["Owner"].ToString();
                anHome.Address = ar["Address"].ToString();
                anHome.Description= (ar["Description"].ToString());
                anHome.Price= int.Parse(ar["Price"].ToString());
                anHome.SquareFeet = int.Parse(ar["SquareFeet"].ToString());
                anHome.NumBedrooms = int.Parse(ar["NumBedrooms"].ToString());
                anHome.NumBathrooms = int.Parse(ar["NumBathrooms"].ToString());
                anHome.YearBuilt = int.Parse(ar["YearBuilt"].ToString());
                anHome.Image = (ar["Image"].ToString());
                anHome.Availability = (ar["Availability"].ToString());
                anHome.Category = (ar["Category"].ToString());
                anHome.ZipCode = int.Parse(ar["ZipCode"].ToString());
                homes.Add(anHome);
            }
            return homes;
        }

        [HttpGet, Route("GetHomesByCategory/{category}")]
        public List<Home> GetHomesByCategory(string category)
        {
            DBConnect DB = new DBConnect();
            SqlCommand objCommand = new SqlCommand();
            objCommand.CommandText = "SELECT * FROM Homes WHERE Category = @Category";
            // The route needs a {category} segment to match, so the fallback to an empty string
            // only matters for direct calls.
            objCommand.Parameters.AddWithValue("@Category", category ?? "");
            // Fill opens the connection for the query and closes it again because it found it
            // closed.
            DataSet ds = DB.GetDataSetUsingCmdObj(objCommand);
            List<Home> homes = new List<Home>();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                Home anHome = new Home();

                DataRow ar = ds.Tables[0].Rows[i];
                anHome.HomeID = int.Parse(ar["HomeID"].ToString());
                anHome.Owner = ar["Owner"].ToString();
                anHome.Address = ar["Address"].ToString();
                anHome.Description = (ar["Description"].ToString());
                anHome.Price = int.Parse(ar["Price"].ToString());
                anHome.SquareFeet = int.Parse(ar["SquareFeet"].ToString());
                anHome.NumBedrooms = int.Parse(ar["NumBedrooms"].ToString());
                anHome.NumBathrooms = int.Parse(ar["NumBathrooms"].ToString());
                anHome.YearBuilt = int.Parse(ar["YearBuilt"].ToString());
                anHome.Image = (ar["Image"].ToString());
                anHome.Availability = (ar["Availability"].ToString());
                anHome.Category = (ar["Category"].ToString());
                anHome.ZipCode = int.Parse(ar["ZipCode"].ToString());
                homes.Add(anHome);
            }
            return homes;
        }

        [HttpGet, Route("GetHomesByZipCode/{zipCode}")]
        public List<Home> GetHomesByZipCode(string zipCode)
        {
            DBConnect DB = new DBConnect();
            SqlCommand objCommand = new SqlCommand();
            objCommand.CommandText = "SELECT * FROM Homes WHERE ZipCode = @ZipCode";
            // zipCode stays a string and is sent as a string parameter, unlike the int ZipCode on
            // Home; any conversion is left to the server.
            objCommand.Parameters.AddWithValue("@ZipCode", zipCode ?? "");
            DataSet ds = DB.GetDataSetUsingCmdObj(objCommand);
            List<Home> homes = new List<Home>();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                Home anHome = new Home();

                DataRow ar = ds.Tables[0].Rows[i];
                anHome.HomeID = int.Parse(ar["HomeID"].ToString());
                anHome.Owner = ar["Owner"].ToString();
                anHome.Address = ar["Address"].ToString();
                anHome.Description = (ar["Description"].ToString());
                anHome.Price = int.Parse(ar["Price"].ToString());
                anHome.SquareFeet = int.Parse(ar["SquareFeet"].ToString());
                anHome.NumBedrooms = int.Parse(ar["NumBedrooms"].ToString());
                anHome.NumBathrooms = int.Parse(ar["NumBathrooms"].ToString());
                anHome.YearBuilt = int.Parse(ar["YearBuilt"].ToString());
                anHome.Image = (ar["Image"].ToString());
                anHome.Availability = (ar["Availability"].ToString());
                anHome.Category = (ar["Category"].ToString());
                anHome.ZipCode = int.Parse(ar["ZipCode"].ToString());
                homes.Add(anHome);
            }
            return homes;
        }

        /// <summary>
        /// All four values are inclusive upper bounds. With /300000/2000/3/2, a home priced 250000
        /// with 1800 sq ft, 3 bedrooms and 2 bathrooms matches, but the same home with 4 bedrooms
        /// does not.
        /// </summary>
        [HttpGet, Route("GetHomesBySearch/{price}/{squareFeet}/{numBedrooms}/{numBathrooms}")]
        public List<Home> GetHomesBySearch(int price, int squareFeet, int numBedrooms, int numBathrooms)
        {
            DBConnect DB = new DBConnect();
            // The ints are written into the SQL as their decimal text, so price 300000 gives
            // "Price <=300000".
            DataSet ds = DB.GetDataSet("SELECT * FROM Homes WHERE Price <=" + price + " AND SquareFeet <= " + squareFeet + " AND NumBedrooms <= " + numBedrooms + " AND NumBathrooms <= " + numBathrooms);
            List<Home> homes = new List<Home>();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                Home anHome = new Home();

                DataRow ar = ds.Tables[0].Rows[i];
                anHome.HomeID = int.Parse(ar["HomeID"].ToString());
                anHome.Owner = ar["Owner"].ToString();
                anHome.Address = ar["Address"].ToString();
                anHome.Description = (ar["Description"].ToString());
                anHome.Price = int.Parse(ar["Price"].ToString());
                anHome.SquareFeet = int.Parse(ar["SquareFeet"].ToString());
                anHome.NumBedrooms = int.Parse(ar["NumBedrooms"].ToString());
                anHome.NumBathrooms = int.Parse(ar["NumBathrooms"].ToString());
                anHome.YearBuilt = int.Parse(ar["YearBuilt"].ToString());
                anHome.Image = (ar["Image"].ToString());
                anHome.Availability = (ar["Availability"].ToString());
                anHome.Category = (ar["Category"].ToString());
                anHome.ZipCode = int.Parse(ar["ZipCode"].ToString());
                homes.Add(anHome);
            }
            return homes;
        }

        [HttpGet, Route("GetHomeByID/{homeID}")]
        public Home GetHomeByID(int homeID)
        {
            DBConnect DB = new DBConnect();
            DataSet ds = DB.GetDataSet("SELECT * FROM Homes WHERE HomeID =" + homeID);
            // When no row matches, the caller receives this default Home, with HomeID 0 and
            // placeholder strings, rather than null or an error status.
            Home anHome = new Home();
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Only the first row is read; any further rows with the same HomeID are ignored.
                DataRow ar = ds.Tables[0].Rows[0];
                anHome.HomeID = int.Parse(ar["HomeID"].ToString());
                anHome.Owner = ar["Owner"].ToString();
                anHome.Address = ar["Address"].ToString();
                anHome.Description = (ar["Description"].ToString());
                anHome.Price = int.Parse(ar["Price"].ToString());
                anHome.SquareFeet = int.Parse(ar["SquareFeet"].ToString());
                anHome.NumBedrooms = int.Parse(ar["NumBedrooms"].ToString());
                anHome.NumBathrooms = int.Parse(ar["NumBathrooms"].ToString());
                anHome.YearBuilt = int.Parse(ar["YearBuilt"].ToString());
                anHome.Image = (ar["Image"].ToString());
                anHome.Availability = (ar["Availability"].ToString());
                anHome.Category = (ar["Category"].ToString());
                anHome.ZipCode = int.Parse(ar["ZipCode"].ToString());
            }
          
            return anHome;
        }
        /// <summary>
        /// The id in the URL selects the row; any HomeID inside the body is never read.
        /// </summary>
        [HttpPut, Route("UpdateHome/{homeID}")]
        public bool UpdateHome(int homeID, [FromBody]Home theHome)
        {
            DBConnect DB = new DBConnect();
            SqlCommand objCommand = new SqlCommand();
            // Every column is overwritten. A property left out of the body keeps its constructor
            // default, so an omitted Owner is stored as "No Owner".
            objCommand.CommandText = "UPDATE Homes SET Owner = @Owner, Address = @Address, Description = @Description, Price = @Price, SquareFeet = @SquareFeet, NumBedrooms = @NumBedrooms, NumBathrooms = @NumBathrooms, YearBuilt = @YearBuilt, Image = @Image, Availability = @Availability, Category = @Category, ZipCode = @ZipCode WHERE HomeID = @HomeID";
            objCommand.Parameters.AddWithValue("@Owner", theHome.Owner ?? "");
            objCommand.Parameters.AddWithValue("@Address", theHome.Address ?? "");
            objCommand.Parameters.AddWithValue("@Description", theHome.Description ?? "");
            objCommand.Parameters.AddWithValue("@Price", theHome.Price);
            objCommand.Parameters.AddWithValue("@SquareFeet", theHome.SquareFeet);
            objCommand.Parameters.AddWithValue("@NumBedrooms", theHome.NumBedrooms);
            objCommand.Parameters.AddWithValue("@NumBathrooms", theHome.NumBathrooms);
            objCommand.Parameters.AddWithValue("@YearBuilt", theHome.YearBuilt);
            objCommand.Parameters.AddWithValue("@Image", theHome.Image ?? "");
            objCommand.Parameters.AddWithValue("@Availability", theHome.Availability ?? "");
            objCommand.Parameters.AddWithValue("@Category", theHome.Category ?? "");
            objCommand.Parameters.AddWithValue("@ZipCode", theHome.ZipCode);
            objCommand.Parameters.AddWithValue("@HomeID", homeID);
            int nums = DB.DoUpdateUsingCmdObj(objCommand);

            // False covers both an id that matches no row (0) and a caught exception (-1).
            if (nums > 0)
                return true;
            else
                return false;
        }
        [HttpDelete, Route("DeleteHome/{homeID}")]
        public bool DeleteHome(int homeID)
        {
            DBConnect DB = new DBConnect();
            string SQL = "DELETE FROM Homes WHERE HomeID = " + homeID;
            // DoUpdate returns the rows deleted, or -1 if the statement threw.
            int nums = DB.DoUpdate(SQL);

            if (nums > 0)
                return true;
            else
                return false;
        }
    }
}
