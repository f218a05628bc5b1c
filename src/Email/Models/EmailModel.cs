/*
 * Plain JSON-bound data types for the mail endpoint, with Newtonsoft attribute names setting the
 * wire keys. EmailModel carries one outgoing message request. Errors and Error describe the error
 * report that the controller deserializes from EmailModel's body string and passes to the mail
 * template as its model.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;

namespace Email.Models
{
    /// <summary>
    /// One entry of the payload's "email" array; the JSON keys differ from the property names, so
    /// "toAddress" fills EmailIds.
    /// </summary>
    public class EmailModel
    {
        private string _FromAddress;
        /// <summary>
        /// The recipient strings are each handed whole to MailMessage's address collections, which
        /// accept a comma-separated list of addresses.
        /// </summary>
        private string _EmailIds;
        private string _EmailSubject;
        private string _EmailBody;
        private string _EmailIdsCC;
        private string _EmailIdsBCC;
        private string _EmailTemplate;
        private string _Locale;
        [JsonProperty("fromAddress")]
        public string FromAddress { get { return _FromAddress; } set { _FromAddress = value; } }
        [JsonProperty("toAddress")]
        public string EmailIds { get =>_EmailIds; set => _EmailIds = value; }
        [JsonProperty("subject")]
        public string EmailSubject { get => _EmailSubject; set => _EmailSubject = value; }
        /// <summary>
        /// On input this holds Errors JSON text; the controller then overwrites it with the
        /// rendered HTML.
        /// </summary>
        [JsonProperty("body")]
        public string EmailBody { get => _EmailBody; set => _EmailBody = value; }
        [JsonProperty("toAddressCC")]
        public string EmailIdsCC { get => _EmailIdsCC; set => _EmailIdsCC = value; }
        [JsonProperty("toAddressBCC")]
        public string EmailIdsBCC { get => _EmailIdsBCC; set => _EmailIdsBCC = value; }
        [JsonProperty("emailTemplate")]
        public string EmailTemplate { get => _EmailTemplate; set => _EmailTemplate = value; }

        /// <summary>
        /// Used as a culture name, so null or an unknown name makes CultureInfo throw before
        /// anything is sent.
        /// </summary>
        [JsonProperty("locale")]
        public string Locale { get => _Locale; set => _Locale = value; }


        public EmailModel()
        {

        }


    }
    [Serializable]
    public class Errors
    {
        private List<Error> _ErrorList;
        private int _DisplayCount;

        /// <summary>
        /// Nothing ties DisplayCount to ErrorList.Count; both come from the JSON as given.
        /// </summary>
        [JsonProperty("errors")]
        public List<Error> ErrorList { get => _ErrorList; set => _ErrorList = value; }
        [JsonProperty("count")]
        public int DisplayCount { get => _DisplayCount; set => _DisplayCount = value; }
    }

    [Serializable]
    public class Error
    {
        private string _Description;
        private string _Severity;

        private DateTime _LastUpdate;

        [JsonProperty("description")]

        public string Description { get => _Description; set => _Description = value; }
        [JsonProperty("severity")]
        public string Severity { get => _Severity; set => _Severity = value; }

        /// <summary>
        /// Not nullable, so a missing "lastUpdate" leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("lastUpdate")]
        public DateTime LastUpdate { get => _LastUpdate; set => _LastUpdate = value; }
    }


}
