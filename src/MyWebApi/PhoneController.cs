/*
 * Serves the HTTP API over the RMIEntities database. It offers a login that returns an account's
 * balance, lists of phones, brands, categories, customer rows, pay, income and outcome histories,
 * a photo download, and calls that create and update suppliers. Each action except the login opens
 * its own RMIEntities context in a using block. It runs the query with ToList or Find and builds
 * the response before the context is disposed. Routes come from the Route attributes enabled in
 * WebApiConfig, and the HTTP verb follows each method's Get, Post or Put name prefix.
 */
using MyWebApi.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;

namespace MyWebApi
{
    public class PhoneController : ApiController
    {
        /// <summary>
        /// Used only by GetLogin, which assigns a new context on each call; the other actions open
        /// and dispose their own.
        /// </summary>
        RMIEntities db;



        /// <summary>
        /// Finds the first Super row whose Suser and Password equal the query values name and
        /// passw, then returns its SID, NickName and balance; no match gives 400 with "Invalid
        /// Account". The balance is summed incomes minus summed outcomes plus OpeningBonus, each
        /// null counting as 0. For example, incomes of 500 and 300, an outcome of 200 and a bonus
        /// of 100 give 800 - 200 + 100 = 700.
        /// </summary>
        [Route("api/Login")]
        public IHttpActionResult GetLogin(string name, string passw)
        {
            db = new RMIEntities();

            // get rows
            var log = db.Supers.Where(x => x.Suser.Equals(name) && x.Password.Equals(passw)).FirstOrDefault();
            if (log == null)

                return BadRequest("Invalid Account");



            try
            {
                // Sum over the nullable Income yields null when this SID has no rows, so ?? 0
                // turns an empty history into zero.
                double income = db.SuIncomes.Where(p => p.SID == log.SID).Sum(p => p.Income) ?? 0;
                double outcome = db.SuOutcomes.Where(p => p.SID == log.SID).Sum(p => p.Outcome) ?? 0;
                double opening_bonous = db.Supers.Where(p => p.SID == log.SID).First().OpeningBonus ?? 0;
                double output = income - outcome + opening_bonous;
                // The anonymous object's property names become the JSON keys SID, NickName and
                // output.
                return Ok(new { log.SID, log.NickName, output });
            }
            catch (Exception)
            {
                // Any exception while computing the balance still logs the user in, with output
                // 0.0 and the Suser value sent under the NickName key instead of the stored
                // nickname.
                return Ok(new { log.SID, NickName = log.Suser, output = 0.0 });

            }

        }



        /// <summary>
        /// Returns every PhoneList row ordered by PID; an empty table gives an empty JSON array
        /// with status 200.
        /// </summary>
        [Route("api/Phones")]
        public HttpResponseMessage GetPhones()
        {
            List<PhoneList> lst = new List<PhoneList>();

            using (RMIEntities entities = new RMIEntities())
            {
                // get rows
                lst = entities.PhoneLists.OrderBy(a => a.PID).ToList();
                // ToList has already run the query, so the list stays usable after the using block
                // disposes the context and the response is serialized.
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;


            }
        }


        /// <summary>
        /// Returns the CustomerInfo rows whose SID equals Sid; no match gives an empty list, not
        /// 404.
        /// </summary>
        [Route("api/MainInfo")]
        public HttpResponseMessage GetMainInfo(int Sid)
        {
            List<CustomerInfo> lst = new List<CustomerInfo>();

            using (RMIEntities entities = new RMIEntities())
            {
                // get rows
                lst = entities.CustomerInfoes.Where(a => a.SID == Sid).ToList();
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;


            }
        }

        /// <summary>
        /// Returns the PayHistory rows for one VID, passed as RefVid; an unknown value gives an
        /// empty list.
        /// </summary>
        [Route("api/PayHistory")]
        public HttpResponseMessage GetPayHistory(int RefVid)
        {
            List<PayHistory> lst = new List<PayHistory>();

            using (RMIEntities entities = new RMIEntities())
            {
                // get rows
                lst = entities.PayHistories.Where(a => a.VID == RefVid).ToList();
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;

            }
        }




        /// <summary>
        /// All Brand rows, ordered by BID.
        /// </summary>
        [Route("api/Brands")]
        public HttpResponseMessage GetBrands()
        {
            List<Brand> lst = new List<Brand>();

            using (RMIEntities entities = new RMIEntities())
            {
                // get rows
                lst = entities.Brands.OrderBy(a => a.BID).ToList();
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;


            }
        }

        /// <summary>
        /// All Category rows, ordered by CID.
        /// </summary>
        [Route("api/Categories")]
        public HttpResponseMessage GetCategories()
        {
            List<Category> lst = new List<Category>();

            using (RMIEntities entities = new RMIEntities())
            {
                // get rows
                lst = entities.Categories.OrderBy(a => a.CID).ToList();
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;


            }
        }



        /// <summary>
        /// Sends the photo file of the Phone whose primary key is id; an unknown id gives 404.
        /// </summary>
        [Route("api/Image")]
        public HttpResponseMessage GetImage(int id)
        {
            using (RMIEntities entities = new RMIEntities())
            {
                Phone phone = entities.Phones.Find(id);
                if (phone == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                // Photo holds a path relative to the application root, so "~/" plus, say,
                // "img/a1.jpg" maps to that file under the site folder. ReadAllBytes throws if the
                // file is missing, and the exception is not caught here.
                string path = HttpContext.Current.Server.MapPath("~/" + phone.Photo);
                var response = new HttpResponseMessage(HttpStatusCode.OK);
                response.Content = new ByteArrayContent(File.ReadAllBytes(path));
                // The content type comes from the file extension through MimeMapping, so a .png
                // file is sent as image/png.
                response.Content.Headers.ContentType = new MediaTypeHeaderValue(MimeMapping.GetMimeMapping(path));
                return response;
            }
        }





        /// <summary>
        /// Returns only the PhList string of the Supplier with key suppID, or 404 when none exists.
        /// </summary>
        [Route("api/Supplier")]
        public HttpResponseMessage GetSupplier(int suppID)
        {
            using (RMIEntities entities = new RMIEntities())
            {
                Supplier supplier = entities.Suppliers.Find(suppID);
                if (supplier == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                string lst = supplier.PhList;
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;
            }
        }




        /// <summary>
        /// SuIncomeHistory rows for one SID, unordered.
        /// </summary>
        [Route("api/SuIncomeHistory")]
        public HttpResponseMessage GetSuIncomeHistory(int Sid)
        {
            using (RMIEntities entities = new RMIEntities())
            {
                // get rows 
                List<SuIncomeHistory> lst = new List<SuIncomeHistory>();
                lst = entities.SuIncomeHistories.Where(a => a.SID == Sid).ToList();
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;
            }
        }

        /// <summary>
        /// SuOutcome rows for one SID, unordered.
        /// </summary>
        [Route("api/SuOutcomeHistory")]
        public HttpResponseMessage GetSuOutcomeHistory(int Sid)
        {
            List<SuOutcome> lst = new List<SuOutcome>();

            using (RMIEntities entities = new RMIEntities())
            {
                // get rows  
                lst = entities.SuOutcomes.Where(a => a.SID == Sid).ToList();
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;


            }
        }





        /// <summary>
        /// All Supplier rows, ordered by SupplierID.
        /// </summary>
        [Route("api/Suppliers")]
        public HttpResponseMessage GetSuppliers()
        {
            List<Supplier> lst = new List<Supplier>();

            using (RMIEntities entities = new RMIEntities())
            {
                // get rows
                lst = entities.Suppliers.OrderBy(a => a.SupplierID).ToList();
                var message = Request.CreateResponse(HttpStatusCode.OK, lst);
                return message;


            }
        }



        /// <summary>
        /// Inserts a Supplier built from the body's SupplierID and PhList, then returns 200 with no
        /// body; failed model binding gives 400 with "Invalid data.".
        /// </summary>
        [Route("api/NewSupplier")]
        public IHttpActionResult PostNewSupplier(Supplier sup)
        {
            if (!ModelState.IsValid)
                return BadRequest("Invalid data.");

            using (RMIEntities entities = new RMIEntities())
            {
                entities.Suppliers.Add(new Supplier() { SupplierID = sup.SupplierID, PhList = sup.PhList });
                // Nothing is stored until SaveChanges runs, and any database error it raises is
                // not caught here.
                entities.SaveChanges();
            }

            return Ok();


        }

        /// <summary>
        /// Replaces the PhList of the Supplier matched by the body's SupplierID. No match gives 404
        /// and saves nothing, and an invalid model gives 400.
        /// </summary>
        [Route("api/UpdateProducts")]
        public IHttpActionResult PutUpdateProducts(Supplier sup)
        {
            if (!ModelState.IsValid)

                return BadRequest("Not a valid model");

            using (RMIEntities entities = new RMIEntities())
            {
                var entity = entities.Suppliers.FirstOrDefault(s => s.SupplierID == sup.SupplierID);

                if (entity != null)
                {
                    entity.SupplierID = sup.SupplierID;
                    entity.PhList = sup.PhList;

                    // The context tracks the loaded entity, so SaveChanges writes the changed
                    // fields within the same using block.
                    entities.SaveChanges();
                }
                else
                {
                    return NotFound();
                }



            }
            return Ok();
        }








    }
}
