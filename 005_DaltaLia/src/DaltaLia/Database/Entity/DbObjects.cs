/*
 * Maps local SQLite tables to C# classes through SQLite.Net attributes, so each public property
 * becomes a column named in its Column attribute. Records link to each other through plain integer
 * columns: account_row_id and message_row_id hold the row_id of the related row, and no foreign
 * key is declared, so callers keep those links consistent. The navigation properties are marked
 * Ignore, so they are never stored and stay empty until other code fills them. DBString, DBInt and
 * DBLong each carry one column named value.
 */
using SQLite.Net;
using SQLite.Net.Async;
using SQLite.Net.Attributes;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.Serialization;

namespace DaltaLia.Database.Entity
{
    /// <summary>
    /// Holds one text column named value, so a query whose single result column is aliased value
    /// can map each row into this class. DBInt and DBLong do the same for 32-bit and 64-bit integer
    /// results.
    /// </summary>
    [Table("DBString")]
    [KnownType(typeof(DBString))]
    [DataContract]
    public class DBString
    {
        [Column("value")]
        public string Value { get; set; }
    }

    [Table("DBInt")]
    [KnownType(typeof(DBInt))]
    [DataContract]
    public class DBInt
    {
        [Column("value")]
        public int Value { get; set; }

    }

    [Table("DBLong")]
    [KnownType(typeof(DBLong))]
    [DataContract]
    public class DBLong
    {
        [Column("value")]
        public long Value { get; set; }
    }

    /// <summary>
    /// One locally stored account. Its row_id is the value that messages, statuses and templates
    /// put in their account_row_id column.
    /// </summary>
    [Table("Account")]
    [KnownType(typeof(P1Account))]
    public class P1Account
    {
        /// <summary>
        /// SQLite assigns this key on insert because of AutoIncrement, so a new object holds 0
        /// until it has been inserted.
        /// </summary>
        [PrimaryKey, Unique, AutoIncrement, Column("row_id")]
        public int row_id { get; set; }

        [Column("remote_account_id")]
        public string remote_account_id { get; set; }

        [Column("administrator")]
        public Int32? administrator { get; set; }

        [Column("user_name")]
        public string user_name { get; set; }

        [Column("first_name")]
        public string first_name { get; set; }

        [Column("second_name")]
        public string second_name { get; set; }

        [Column("password")]
        public string password { get; set; }

        [Column("online_status")]
        public string online_status { get; set; }

        [Column("last_checked")]
        public DateTime? last_checked { get; set; }

        [Column("last_message_synch_time")]
        public DateTime? last_message_synch_time { get; set; }

        [Column("transaction_id")]
        public long? transaction_id { get; set; }
    }

    /// <summary>
    /// One message row, owned by the account whose row_id is stored in account_row_id.
    /// </summary>
    [Table("Message")]
    [KnownType(typeof(P1Message))]
    public class P1Message
    {
        [PrimaryKey, Unique, AutoIncrement, Column("row_id")]
        public int row_id { get; set; }
        [Column("remote_message_id")]
        public string remote_message_id { get; set; }

        [Column("account_row_id")]
        public Int32? account_row_id { get; set; }

        [Column("sender_id")]
        public string sender_id { get; set; }

        [Column("sender_addr")]
        public string sender_addr { get; set; }

        [Column("sender_addr_type")]
        public string sender_addr_type { get; set; }

        [Column("sender_first_name")]
        public string sender_first_name { get; set; }

        [Column("sender_second_name")]
        public string sender_second_name { get; set; }

        [Column("type")]
        public Int32? type { get; set; }

        [Column("direction")]
        public Int32? direction { get; set; }

        [Column("data_text")]
        public string data_text { get; set; }

        [Column("transaction_id")]
        public long? transaction_id { get; set; }

        [Column("latitude")]
        public Double? latitude { get; set; }

        [Column("longitude")]
        public Double? longitude { get; set; }

        [Column("created")]
        public DateTime? created { get; set; }

        [Column("updated")]
        public DateTime? updated { get; set; }

        [Column("local_transaction_id")]
        public string local_transaction_id { get; set; }

        [Column("deliver_at")]
        public DateTime? deliver_at { get; set; }

        /// <summary>
        /// Not a column. Status rows refer back to a message only through
        /// P1MessageStatus.message_row_id, so this set stays empty after a load unless the caller
        /// fills it.
        /// </summary>
        [Ignore]
        public virtual ICollection<P1MessageStatus> MessageStatus { get; set; }

        public P1Message()
        {
            // Starts with an empty set so that code can enumerate or add to MessageStatus without
            // a null check.
            MessageStatus = new HashSet<P1MessageStatus>();
        }
    }

    /// <summary>
    /// One status row for a message, tied to it by message_row_id and to an account by
    /// account_row_id.
    /// </summary>
    [Table("MessageStatus")]
    [KnownType(typeof(P1MessageStatus))]
    public class P1MessageStatus
    {
        [PrimaryKey, Unique, AutoIncrement, Column("row_id")]
        public int row_id { get; set; }

        [Column("account_row_id")]
        public Int32? account_row_id { get; set; }

        [Column("message_row_id")]
        public Int32? message_row_id { get; set; }

        [Column("remote_contact_id")]
        public Int32? remote_contact_id { get; set; }

        [Column("remote_message_id")]
        public string remote_message_id { get; set; }

        [Column("address")]
        public string address { get; set; }

        [Column("first_name")]
        public string first_name { get; set; }

        [Column("second_name")]
        public string second_name { get; set; }

        [Column("address_type")]
        public string address_type { get; set; }

        [Column("read")]
        public Int32? read { get; set; }

        [Column("acked")]
        public Int32? acked { get; set; }

        [Column("status")]
        public Int32? status { get; set; }

        /// <summary>
        /// Not nullable, so it defaults to 0 when a row is first created.
        /// </summary>
        [Column("delivery_attempts")]
        public int delivery_attempts { get; set; }

        [Column("status_description")]
        public string status_description { get; set; }

        /// <summary>
        /// Backing field for created, left null until it is set or until the getter copies updated
        /// into it.
        /// </summary>
        private DateTime? _created;

        [Column("created")]
        public DateTime? created
        {
            get
            {
                // When no creation time is known, the getter falls back to updated and keeps that
                // value. For example, with updated = 10:00 and created unset, reading created
                // gives 10:00; if updated later becomes 11:00, created still reads 10:00. Any code
                // that reads this property, including a save that reads column values, sees the
                // copied time.
                if (_created == null)
                {
                    _created = updated;
                }
                return _created;
            }
            set
            {
                _created = value;
            }
        }

        [Column("updated")]
        public DateTime? updated { get; set; }

        /// <summary>
        /// Not a column. It is only set if code attaches the message whose row_id equals
        /// message_row_id.
        /// </summary>
        [Ignore]
        public virtual P1Message Message { get; set; }
    }

    /// <summary>
    /// Repeats every P1Message column and adds status_row_id, status, delivery_attempts and
    /// destination_address. This lets one row carry a message together with status fields that
    /// P1MessageStatus also holds.
    /// </summary>
    [Table("MessageView")]
    [KnownType(typeof(P1MessageView))]
    public class P1MessageView
    {
        [PrimaryKey, Unique, AutoIncrement, Column("row_id")]
        public int row_id { get; set; }
        [Column("remote_message_id")]
        public string remote_message_id { get; set; }

        [Column("account_row_id")]
        public Int32? account_row_id { get; set; }

        [Column("sender_id")]
        public string sender_id { get; set; }

        [Column("sender_addr")]
        public string sender_addr { get; set; }

        [Column("sender_addr_type")]
        public string sender_addr_type { get; set; }

        [Column("sender_first_name")]
        public string sender_first_name { get; set; }

        [Column("sender_second_name")]
        public string sender_second_name { get; set; }

        [Column("type")]
        public Int32? type { get; set; }

        [Column("direction")]
        public Int32? direction { get; set; }

        [Column("data_text")]
        public string data_text { get; set; }

        [Column("transaction_id")]
        public long? transaction_id { get; set; }

        [Column("latitude")]
        public Double? latitude { get; set; }

        [Column("longitude")]
        public Double? longitude { get; set; }

        [Column("created")]
        public DateTime? created { get; set; }

        [Column("updated")]
        public DateTime? updated { get; set; }

        [Column("local_transaction_id")]
        public string local_transaction_id { get; set; }

        [Column("deliver_at")]
        public DateTime? deliver_at { get; set; }

        [Column("status_row_id")]
        public Int32? status_row_id { get; set; }

        [Column("status")]
        public Int32? status { get; set; }

        [Column("delivery_attempts")]
        public int delivery_attempts { get; set; }

        [Column("destination_address")]
        public string destination_address { get; set; }
    }

    /// <summary>
    /// Key and value pairs of text. item_key has no Unique attribute, so the schema allows the same
    /// key more than once.
    /// </summary>
    [Table("ServiceGlobal")]
    [KnownType(typeof(P1ServiceGlobal))]
    public class P1ServiceGlobal
    {
        [PrimaryKey, Unique, AutoIncrement, Column("row_id")]
        public int row_id { get; set; }
        [Column("value")]
        public string value { get; set; }

        [Column("item_key")]
        public string item_key { get; set; }
    }

    /// <summary>
    /// A stored text template that belongs to the account given by account_row_id.
    /// </summary>
    [Table("Template")]
    [KnownType(typeof(P1Template))]
    public class P1Template
    {
        [PrimaryKey, Unique, AutoIncrement, Column("row_id")]
        public int row_id { get; set; }

        /// <summary>
        /// The unique index stops two rows from sharing one remote_row_id. SQLite still allows many
        /// rows where this column is NULL.
        /// </summary>
        [Unique]
        [Column("remote_row_id")]
        public Int32? remote_row_id { get; set; }

        [Column("account_row_id")]
        public Int32? account_row_id { get; set; }

        [Column("description")]
        public string description { get; set; }

        [Column("text")]
        public string text { get; set; }
    }
}
