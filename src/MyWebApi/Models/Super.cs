/*
 * Account row of RMIEntities.Supers. GetLogin matches Suser and Password, returns SID and
 * NickName, and adds OpeningBonus to the balance, with null counting as 0.
 */
namespace MyWebApi.Models
{
    using System;
    
    public class Super
    {
        public Nullable<int> SID { get; set; }
        public string Suser { get; set; }
        public string Password { get; set; }
        public string Description { get; set; }
        public Nullable<int> OpeningBonus { get; set; }
        public string NickName { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
    }
}
