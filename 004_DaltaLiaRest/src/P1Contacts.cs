/*
 * Data contracts for several JSON replies: a paged contact list, an event record with battery,
 * presence and timer values, a message list, and notification data, plus the name-value field
 * records these contain. Contact, P1NotificationData and Message each turn their field array into
 * a dictionary on first read and keep it. SmartEvent also exposes each millisecond timestamp as a
 * nullable DateTime through DateTimeUtil.JavaTimeStampToDateTime.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DaltaLia.Rest
{
    [DataContract]
    public class Contacts
    {
        [DataMember(Name = "@groupID")]
        public int ListID { get; set; }

        [DataMember(Name = "@totalRecords")]
        public int TotalNumber { get; set; }

        [DataMember(Name = "@startIndex")]
        public int StartIndex { get; set; }

        [DataMember(Name = "@batchSize")]
        public int BatchSize { get; set; }

        /// <summary>
        /// True while StartIndex + BatchSize is still below TotalNumber: start 0, batch 50 and
        /// total 120 give 50 &lt; 120, so true; start 100 gives 150, so false.
        /// </summary>
        public bool HasMore
        {
            get
            {
                int ni = StartIndex + BatchSize;
                if (TotalNumber > ni)
                { return true; }
                return false;
            }
        }

        [DataMember(Name = "ContactDetails")]
        public Contact[] ContactList { get; set; }
    }

    [DataContract]
    public class SmartEventResult
    {
        [DataMember(Name = "smartEvent")]
        public SmartEvent SmartEvent { get; set; }
    }

    [DataContract]
    public class SmartEvent
    {
        [DataMember(Name = "id")]
        public int RemoteID { get; set; }

        [DataMember(Name = "batteryStatus")]
        public int BatteryCharge { get; set; }

        [DataMember(Name = "fallbackMode")]
        public int FallbackMode { get; set; }

        /// <summary>
        /// LoneWorkerActive and SosActive are integers, not booleans, as they arrive in the JSON.
        /// </summary>
        [DataMember(Name = "lwFlag")]
        public int LoneWorkerActive { get; set; }

        [DataMember(Name = "lwInterval")]
        public int LoneWorkerInterval { get; set; }

        [DataMember(Name = "presenceStatus")]
        public string OnlineStatus { get; set; }

        [DataMember(Name = "smartAddress")]
        public string Address { get; set; }

        [DataMember(Name = "sosFlag")]
        public int SosActive { get; set; }

        [DataMember(Name = "fallbackTriggerTimeMS")]
        public long FallbackTriggeredMS { get; set; }

        /// <summary>
        /// A value of -1 or below yields null, and everything else is converted, including 0. An
        /// absent member leaves the long at 0, which converts rather than giving null. The other
        /// *At and *Time properties below follow the same rule.
        /// </summary>
        public DateTime? FallbackTriggeredAt
        {
            get
            {
                if (FallbackTriggeredMS > -1)
                    return Commons.DateTimeUtil
                                .JavaTimeStampToDateTime(FallbackTriggeredMS);
                return null;
            }
        }

        [DataMember(Name = "sosTriggerTimeMS")]
        public long SosMS { get; set; }

        public DateTime? SosTime
        {
            get
            {
                if (SosMS > -1)
                    return Commons.DateTimeUtil
                                .JavaTimeStampToDateTime(SosMS);
                return null;
            }
        }

        [DataMember(Name = "lastUpdateTimeMS")]
        public long UpdatedMS { get; set; }

        public DateTime? UpdatedAt
        {
            get
            {
                if (UpdatedMS > -1)
                    return Commons.DateTimeUtil.JavaTimeStampToDateTime(UpdatedMS);
                return null;
            }
        }

        [DataMember(Name = "lwLastUpdateTimeMS")]
        public long LoneWorkerUpdatedMS { get; set; }

        public DateTime? LoneWorkerUpdatedAt
        {
            get
            {
                if (LoneWorkerUpdatedMS > -1)
                    return Commons.DateTimeUtil
                                .JavaTimeStampToDateTime(LoneWorkerUpdatedMS);
                return null;
            }
        }

        [DataMember(Name = "lwStartTimeMS")]
        public long LoneWorkerStartedMS { get; set; }

        public DateTime? LoneWorkerStartedAt
        {
            get
            {
                if (LoneWorkerStartedMS > -1)
                    return Commons.DateTimeUtil
                                .JavaTimeStampToDateTime(LoneWorkerStartedMS);
                return null;
            }
        }

        [DataMember(Name = "presenceStatusTimeMS")]
        public long StausUpdatedMS { get; set; }

        public DateTime? StausUpdatedAt
        {
            get
            {
                if (StausUpdatedMS > -1)
                    return Commons.DateTimeUtil
                                .JavaTimeStampToDateTime(StausUpdatedMS);
                return null;
            }
        }

        [DataMember(Name = "batteryStatusTimeMS")]
        public long BatteryStatusTimeMS { get; set; }

        public DateTime? BatteryStatusTime
        {
            get
            {
                if (BatteryStatusTimeMS > -1)
                    return Commons.DateTimeUtil
                                .JavaTimeStampToDateTime(BatteryStatusTimeMS);
                return null;
            }
        }
    }

    [DataContract]
    public class RawMessageList
    {
        /// <summary>
        /// The total record count lands in RowID and the batch size in ListID, so callers must read
        /// them under those names.
        /// </summary>
        [DataMember(Name = "@totalRecords")]
        public int RowID { get; set; }

        [DataMember(Name = "@batchSize")]
        public int ListID { get; set; }

        [DataMember(Name = "MessageDetails")]
        public Message[] MessageList { get; set; }
    }

    [DataContract]
    public class Contact
    {
        [DataMember(Name = "@rowID")]
        public int RowID { get; set; }

        [DataMember(Name = "@groupID")]
        public int ListID { get; set; }

        [DataMember(Name = "Field")]
        public ContactField[] ContactFieldList { get; set; }
        
        /// <summary>
        /// DataContractJsonSerializer skips field initializers, so after deserialization this field
        /// is null until the getter below creates it.
        /// </summary>
        private Dictionary<string, string> _fieldDictionary = new Dictionary<string, string>();
        public Dictionary<string, string> FieldDictionary
        {
            get
            {
                if (_fieldDictionary == null)
                {
                    _fieldDictionary = new Dictionary<string, string>();
                }
                // Filled from ContactFieldList while empty and then kept, so later changes to the
                // array are not seen; an empty array leaves it empty, and it is rebuilt on each
                // read. A null array throws NullReferenceException, and two fields with the same
                // name throw ArgumentException from Add.
                if (_fieldDictionary.Count < 1)
                {
                    foreach (ContactField pf in ContactFieldList)
                    {
                        _fieldDictionary.Add(pf.Name, pf.Value);
                    }
                }
                return _fieldDictionary;
            }
        }
    }

    [DataContract]
    public class P1NotificationData
    {
        [DataMember(Name = "field")]
        public List<P1NotificationField> P1NotificationFieldList { get; set; }

        private Dictionary<string, string> _fieldDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Built the same way as Contact.FieldDictionary, from P1NotificationFieldList, with the
        /// same null-list and duplicate-name behaviour. The cached instance is returned itself, so
        /// caller edits persist.
        /// </summary>
        public Dictionary<string, string> FieldDictionary
        {
            get
            {
                if (_fieldDictionary == null)
                {
                    _fieldDictionary = new Dictionary<string, string>();
                }
                if (_fieldDictionary.Count < 1)
                {
                    foreach (P1NotificationField pf in P1NotificationFieldList)
                    {
                        _fieldDictionary.Add(pf.Name, pf.Value);
                    }
                }
                return _fieldDictionary;
            }
        }



    }

    [DataContract]
    public class P1NotificationField
    {
        [DataMember(Order = 0, Name = "@id")]
        public string Name { get; set; }

        [DataMember(Order = 1, Name = "$")]
        public string Value { get; set; }
    }

    [DataContract]
    public class ContactField
    {
        [DataMember(Order = 0, Name = "@name")]
        public string Name { get; set; }

        [DataMember(Order = 1, Name = "$")]
        public string Value { get; set; }
    }

    [DataContract]
    public class Message
    {
        /// <summary>
        /// No initializer; the getter creates the dictionary on first read.
        /// </summary>
        private Dictionary<string, string> _fieldDictionary;

        [DataMember(Name = "field")]
        public Field[] FieldList { get; set; }

        public Dictionary<string, string> FieldDictionary
        {
            get
            {
                if (_fieldDictionary == null)
                {
                    _fieldDictionary = new Dictionary<string, string>();
                }
                if (_fieldDictionary.Count < 1)
                {
                    // Every field is kept under its own id except those whose id equals
                    // "addr_remote" ignoring case, while "addr_local" in any casing is kept. A
                    // field with a null id throws NullReferenceException at Equals.
                    foreach (Field f in FieldList)
                    {
                        if (f.Description.Equals("addr_local", System.StringComparison.OrdinalIgnoreCase))
                        {
                            _fieldDictionary.Add(f.Description, f.Value);
                        }
                        else
                        if (!f.Description.Equals("addr_remote", System.StringComparison.OrdinalIgnoreCase))
                        {
                            _fieldDictionary.Add(f.Description, f.Value);
                        }
                    }
                }
                return _fieldDictionary;
            }
        }
    }

    [DataContract]
    public class Field
    {
        [DataMember(Order = 0, Name = "@id")]
        public string Description { get; set; }

        [DataMember(Order = 1, Name = "$")]
        public string Value { get; set; }
    }
}
