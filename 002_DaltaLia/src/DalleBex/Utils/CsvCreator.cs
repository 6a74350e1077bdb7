/*
 * Writes a CSV export file with a header row and then one row per recipient, each row carrying the
 * same source and delivery time, and keeps the name of the exported file in FileName. One
 * constructor pairs each destination with its own message, and the other sends a single message to
 * every destination. The parameterless constructor builds an empty object whose CsvDelete can
 * remove a file by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jitbit.Utils;

namespace DalleBex.Utils
{
    class CsvCreator
    {

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        private string fileName = "";
        // Create CSV file for multiple Recipents
        public CsvCreator(string source, List<string> destination, List<string> message,  DateTime ? deliverAt)
        {          
            var csv = new CsvExport(",", true); //new csv instance with comma as delimiter

            // The header is written as an ordinary first row whose values are the column names
            // themselves.
            csv.AddRow();
            csv["Source"] = "Source";
            csv["Destination"] = "Destination";
            csv["Message"] = "Message";
            csv["Delivery At"] = "Delivery At"; 

            int length = 0;

            // Only the shorter list is used, so extra entries in the longer list are dropped. For
            // example, 3 destinations and 2 messages give 2 data rows.
            if (destination.Count < message.Count)
            {
                length = destination.Count();
            }
            else
            {
                length = message.Count();
            }

            for (int i = 0; i < length; i++)
            {
                csv.AddRow();
                csv["Source"] = source;
                csv["Destination"] = destination[i];
                csv["Message"] = message[i];  
                csv["Delivery At"] = deliverAt;
            }

            // The name embeds the current local time to the second, with the day before the month.
            // The value returned by ExportToFile becomes FileName.
            fileName = csv.ExportToFile("Somefile-" + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss") + ".csv", false);
            
        }

        // Create CSV file for single recipient
        public CsvCreator(string source, List<string> destination, string message,  DateTime? deliverAt)
        {
            
            var csv = new CsvExport(",", true); //new csv instance with comma as delimiter

            csv.AddRow();
            csv["Source"] = "Source";
            csv["Destination"] = "Destination";
            csv["Message"] = "Message";
            csv["Deliver At"] = "Deliver At";

            // An empty destination list produces a file that holds only the header row.
            for(int i = 0; i < destination.Count; i++)
            {
                csv.AddRow();
                csv["Source"] = source;
                csv["Destination"] = destination[i];
                csv["Message"] = message;
                csv["Deliver At"] = deliverAt; 
            }
            
            fileName = csv.ExportToFile("Somefile-" + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss") + ".csv", false);
        }

        public CsvCreator() { }

        // deletes the given file
        public void CsvDelete(string fileName)
        {
            // A throwaway CsvExport is created only to reach DeleteFile. The parameter shadows the
            // field, so the stored FileName is neither used nor cleared.
            var csv = new CsvExport(",", true);
            csv.DeleteFile(fileName);
        }
    }
}
