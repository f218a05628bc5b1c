/*
 * Database-first Entity Framework context that PhoneController creates per request to query the
 * mapped entity sets and save changes. Its connection string is read from the configuration entry
 * named RMIEntities.
 */
namespace MyWebApi
{
    using MyWebApi.Models;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class RMIEntities : DbContext
    {
        public RMIEntities()
            : base("name=RMIEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Code First model building is blocked, so the model must come from the mapping
            // metadata named in the connection string.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<Brand> Brands { get; set; }
        public virtual DbSet<Category> Categories { get; set; }
        public virtual DbSet<Phone> Phones { get; set; }
        public virtual DbSet<PModel> PModels { get; set; }
        public virtual DbSet<SubVouncher> SubVounchers { get; set; }
        public virtual DbSet<SuIncome> SuIncomes { get; set; }
        public virtual DbSet<SuOutcome> SuOutcomes { get; set; }
        public virtual DbSet<Super> Supers { get; set; }
        public virtual DbSet<Supplier> Suppliers { get; set; }
        public virtual DbSet<Vouncher> Vounchers { get; set; }
        public virtual DbSet<CustomerInfo> CustomerInfoes { get; set; }
        public virtual DbSet<IndividualVouncher> IndividualVounchers { get; set; }
        public virtual DbSet<PayHistory> PayHistories { get; set; }
        public virtual DbSet<SuIncomeHistory> SuIncomeHistories { get; set; }
        public virtual DbSet<PhoneList> PhoneLists { get; set; }
    }
}
