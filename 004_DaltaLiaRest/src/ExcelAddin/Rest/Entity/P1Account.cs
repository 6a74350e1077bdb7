/*
 * Data-contract classes that RestUtils.JSON fills from service responses: accounts, message
 * batches with their field lists, number lists, and status nodes. DataMember names such as
 * "@totalRecords" or "$" are the JSON keys. MessageService derives paging information from a
 * batch, and MessageDetails turns its field array into a lookup by field id.
 */
using ExcelAddin.Rest.Entity;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace ExcelAddin.Rest.Entity
{
    [DataContract]
    public class RestAccount
    {
        /// <summary>
        /// row_id, first_name, second_name and transaction_id carry no DataMember attribute, so a
        /// data-contract serializer skips them.
        /// </summary>
        public Int32 row_id {get; set;}
        public string first_name { get; set; }
        public string second_name { get; set; }
        public long? transaction_id { get; set; }
        
        [DataMember(Name = "accountID")]
        public String remote_account_id { get; set; }
        [DataMember(Name = "username")]
        public String username { get; set; }
        [DataMember(Name = "password")]
        public String password { get; set; }
        [DataMember(Name = "status")]
        public Status StatusCode { get; set; }
    }

    [DataContract]
    public class MessageService
    {
        [DataMember(Name = "@totalRecords")]
        public int TotalRecords { get; set; }

        [DataMember(Name = "@batchSize")]
        public int BatchSize { get; set; }

        [DataMember(Name = "MessageDetails")]
        public MessageDetails[] MessageDetails;

        /// <summary>
        /// Reads the "rid" field of the last entry in the batch. It returns -1 when there are no
        /// entries or that entry has no "rid", and Int64.Parse throws if the value is not a number.
        /// </summary>
        public long LastRowID
        {
            get
            {
                if (MessageDetails != null && MessageDetails.Length > 0)
                {
                    MessageDetails messageDetail = MessageDetails[MessageDetails.Length - 1];
                    if (messageDetail.FieldDictionary.ContainsKey("rid"))
                    {
                        return Int64.Parse(messageDetail.FieldDictionary["rid"]);
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// True only when both counts are positive and the total exceeds the batch size. Example:
        /// total 120 with batch 50 gives true, while total 50 with batch 50 gives false.
        /// </summary>
        public bool HasMore
        {
            get
            {
                if (TotalRecords > 0 && TotalRecords > BatchSize && BatchSize > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    [DataContract]
    public class MessageDetails
    {
        [DataMember(Name = "field")]
        public Field[] field;

        Dictionary<String, string> fieldDictionary;
        /// <summary>
        /// Built on first use from field, and rebuilt on every read while it is still empty. When
        /// field IDs repeat, the first value is kept. A null field array or a null ID throws.
        /// </summary>
        public Dictionary<String, String> FieldDictionary
        {
            get
            {
                if (fieldDictionary == null || fieldDictionary.Count < 1)
                {
                    fieldDictionary = new Dictionary<String, string>();
                    foreach (Field item in field)
                    {
                        if (!fieldDictionary.ContainsKey(item.ID))
                        {
                            fieldDictionary.Add(item.ID, item.Value);
                        }
                    }
                }
                return fieldDictionary;
            }
        }
    }

    [DataContract]
    public class Field
    {
        [DataMember(Name = "@id")]
        public String ID { get; set; }
        [DataMember(Name = "$")]
        public String Value { get; set; }
    }

    [DataContract]
    public class P1Msisdn
    {
        [DataMember(Name = "Msisdn")]
        public List<Msisdn> Msisdn;
    }

    [DataContract]
    public class Msisdn
    {
        [DataMember(Name = "keyword")]
        public String keyword;
        private String _msisdn;
        [DataMember(Name = "msisdn")]
        public String msisdn
        {
            get
            {
                return _msisdn;
            }
            set
            {
                _msisdn = value;
            }
        }

    }

    [DataContract]
    public class MessageSentStatus : Status
    {
    }

    [DataContract]
    public class Status
    {
        [DataMember(Name = "@description")]
        public String Description { get; set; }

        /// <summary>
        /// "$" holds the status number as an int here, while StatusNode keeps the same key as a
        /// string.
        /// </summary>
        [DataMember(Name = "$")]
        public int Value { get; set; }

        [DataMember(Name = "r_id")]
        public int RowID { get; set; }

        [DataMember(Name = "@r_id")]
        public int RowIDAttr { get; set; }

        [DataMember(Name = "@tx_id")]
        public long TransactionID { get; set; }
    }

    [DataContract]
    public class MessageStatus
    {
        [DataMember(Name = "@transactionID")]
        public String transactionID { get; set; }

        [DataMember(Name = "status")]
        public StatusNode status;
    }

    [DataContract]
    public class StatusNode
    {
        [DataMember(Name = "@description")]
        public String description { get; set; }

        [DataMember(Name = "$")]
        public String value { get; set; }
    }

    [DataContract]
    public class RequestStatus
    {
        [DataMember(Name = "@transactionID")]
        public String transactionID { get; set; }

        [DataMember(Name = "status")]
        public RequestStatusNode status;
    }

    [DataContract]
    public class RequestStatusNode
    {
        /// <summary>
        /// Unlike StatusNode, the description key has no "@" prefix.
        /// </summary>
        [DataMember(Name = "description")]
        public String description { get; set; }

        [DataMember(Name = "$")]
        public String value { get; set; }
    }
}
