/*
 * Turns template texts with field tags into one text per address and stores them as pending
 * messages. previewRangeTemplated maps each address to its worksheet row through the "TO" range,
 * reads each field range as a column of strings, and replaces the tags in text order.
 * queueRangeTemplated then queues those texts one address at a time and stops at the first
 * failure. The single-message methods queue one unfilled text for the whole list. Failures found
 * here set ErrorTitle and ErrorMessage for the caller to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DaltaLia.Commons;
using DaltaLia.Database.Entity;
using DalleBex.Utils;
using Drarodor.Rest.Entity;
using Microsoft.Office.Interop.Excel;

namespace DaltaLia.UI.Utils
{
    /// <summary>
    /// Fills templates from worksheet ranges and queues the messages for the send timer. The
    /// field ranges are kept under "0", "1", ... and the address range under "TO"; the k-th field
    /// of a text takes its value from the address's row of range k. ErrorTitle and ErrorMessage
    /// describe the last failure.
    /// </summary>
    public class TemplateUtil
    {
        /// <summary>
        /// All three tags count as fields and are filled alike, in order of appearance whatever
        /// their kind; "&lt;date/&gt;" takes a cell value just as "&lt;input/&gt;" does.
        /// </summary>
        private static readonly string[] FieldTags = { "<input/>", "<date/>", "<time/>" };

        public string ErrorTitle { get; private set; }

        public string ErrorMessage { get; private set; }

        public static int CountStringOccurrences(string text, string pattern)
        {
            int count = 0;
            int index = text.IndexOf(pattern, StringComparison.Ordinal);
            while (index != -1)
            {
                count++;
                // The next search starts after the match, so matches never overlap: "aaaa" with
                // "aa" counts 2.
                index = text.IndexOf(pattern, index + pattern.Length, StringComparison.Ordinal);
            }
            return count;
        }

        /// <summary>
        /// Sums every tag kind: "Hi &lt;input/&gt;, at &lt;time/&gt;" gives 2 fields.
        /// </summary>
        public int getTemplateFieldCount(Template template)
        {
            int count = 0;
            foreach (string tag in FieldTags)
            {
                count += CountStringOccurrences(template.text, tag);
            }
            return count;
        }

        /// <summary>
        /// The work runs on the caller's thread; the task is already complete when it is returned.
        /// </summary>
        public Task<bool> queueSingleMessage(Msisdn from, List<string> addressList, string text, DateTime? deliverAt)
        {
            return Task.FromResult(queueMessage(from, addressList, text, deliverAt));
        }

        /// <summary>
        /// The template text is queued as it stands, with no tags filled.
        /// </summary>
        public bool queueSingleTemplated(Msisdn from, List<string> addressList, Template template, DateTime? deliverAt)
        {
            return queueMessage(from, addressList, template.text, deliverAt);
        }

        public Task<bool> queueRangeTemplated(Msisdn from, Dictionary<string, string> itemDictonary, List<string> addressList, Template template, DateTime? deliverAt)
        {
            TemplateProcesResult result = previewRangeTemplated(from, itemDictonary, addressList, template, deliverAt);
            if (!result.Result)
            {
                return Task.FromResult(false);
            }
            // Relies on MessageList holding one text per address, in address order, as the preview
            // builds it.
            for (int i = 0; i < addressList.Count; i++)
            {
                // Each address gets its own message. If the third one fails, the first two remain
                // stored.
                if (!queueMessage(from, new List<string> { addressList[i] }, result.MessageList[i], deliverAt))
                {
                    return Task.FromResult(false);
                }
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// The text of each address, in address order, without queueing anything.
        /// </summary>
        public TemplateProcesResult previewRangeTemplated(Msisdn from, Dictionary<string, string> itemDictonary, List<string> addressList, Template template, DateTime? deliverAt)
        {
            TemplateProcesResult result = new TemplateProcesResult();
            // The rows are found first because each field's range must reach the last address's
            // row.
            List<int> addressRows = captureAddressRows(itemDictonary, addressList.Count);
            int fieldCount = getTemplateFieldCount(template);
            List<string[]> fieldValues = new List<string[]>();
            for (int field = 0; field < fieldCount; field++)
            {
                // Field k is read from the range stored under the key "k", for example "0" or "1".
                string[] values = captureField(itemDictonary, "" + field);
                // If the last address is on row 7, every field range needs at least 8 values.
                // LastOrDefault gives 0 for an empty address list.
                if (values == null || values.Length <= addressRows.LastOrDefault())
                {
                    ErrorTitle = "Templated message warning";
                    ErrorMessage = "Field " + (field + 1) + " has no range, or its range ends before the last address's row.";
                    result.Result = false;
                    return result;
                }
                fieldValues.Add(values);
            }
            for (int i = 0; i < addressList.Count; i++)
            {
                result.MessageList.Add(fillFields(template.text, fieldValues, addressRows[i]));
            }
            return result;
        }

        /// <summary>
        /// The row of each address in the "TO" range, skipping rows whose address cell is blank as
        /// the address list does; row i for address i when there is no such range.
        /// </summary>
        private List<int> captureAddressRows(Dictionary<string, string> itemDictonary, int addressCount)
        {
            List<int> rows = new List<int>();
            string[] toValues = captureField(itemDictonary, "TO");
            // A missing TO range yields no rows, which leads to the fallback below.
            for (int row = 0; toValues != null && row < toValues.Length; row++)
            {
                // For TO cells "a", "", "b" this gives rows 0 and 2, matching the two addresses.
                if (toValues[row].Trim().Length > 0)
                {
                    rows.Add(row);
                }
            }
            // If the row count disagrees with the address list, address i falls back to row i.
            if (rows.Count != addressCount)
            {
                rows = Enumerable.Range(0, addressCount).ToList();
            }
            return rows;
        }

        /// <summary>
        /// The values of the range under this key, one per row, or null when it has no usable range.
        /// </summary>
        private string[] captureField(Dictionary<string, string> itemDictonary, string key)
        {
            string rangeText;
            if (!itemDictonary.TryGetValue(key, out rangeText) || rangeText == null || rangeText.Trim().Length < 1)
            {
                return null;
            }
            try
            {
                DalleBex.P1AddinModule addin = DalleBex.P1AddinModule.CurrentInstance;
                // Ranges are resolved on whichever sheet is active at the time of the call.
                Worksheet sheet = (Worksheet)addin.ExcelApp.Worksheets[addin.ExcelHelper.ActiveSheetAsString];
                string[,] cells = addin.ExcelHelper.captureRange(addin.ExcelHelper.GetRange(sheet, rangeText));
                // Only the first column is kept, one value per row of the range.
                string[] values = new string[cells.GetLength(0)];
                for (int row = 0; row < values.Length; row++)
                {
                    // Empty cells become "" so that Trim and concatenation can use them.
                    values[row] = cells[row, 0] ?? "";
                }
                return values;
            }
            catch (Exception)
            {
                // Any read failure counts as "no range": for a field that is an error, and for TO
                // it means the row-i fallback.
                return null;
            }
        }

        private static string fillFields(string text, List<string[]> fieldValues, int row)
        {
            string filled = text;
            // searchFrom moves past each inserted value, so a value that contains tag text is not
            // filled again by a later field.
            int searchFrom = 0;
            foreach (string[] values in fieldValues)
            {
                int index = -1;
                string foundTag = null;
                // Takes the earliest tag of any kind at or after searchFrom.
                foreach (string tag in FieldTags)
                {
                    int tagIndex = filled.IndexOf(tag, searchFrom, StringComparison.Ordinal);
                    if (tagIndex != -1 && (index == -1 || tagIndex < index))
                    {
                        index = tagIndex;
                        foundTag = tag;
                    }
                }
                filled = filled.Substring(0, index) + values[row] + filled.Substring(index + foundTag.Length);
                searchFrom = index + values[row].Length;
            }
            return filled;
        }

        /// <summary>
        /// Stores one message to every address as pending, for the active account.
        /// </summary>
        private bool queueMessage(Msisdn from, List<string> addressList, string text, DateTime? deliverAt)
        {
            P1Account account = ServiceUtil.CurrentServiceUtilInstance.ActiveAccount;
            // Nothing is stored without a signed-in account.
            if (account == null)
            {
                ErrorTitle = "Message warning";
                ErrorMessage = "Sign in before sending messages.";
                return false;
            }
            P1Message message = new P1Message();
            message.account_row_id = account.row_id;
            message.created = DateTime.Now;
            // A new message starts with identical created and updated times.
            message.updated = message.created;
            message.sender_addr = from.msisdn;
            message.data_text = text;
            message.deliver_at = deliverAt;
            message.local_transaction_id = LocalTransactionUtil.LocalTransactionID;
            message.type = 180;
            message.direction = 0;
            message.transaction_id = -1;
            // One stored message covers every address in the list, and SaveMessage's result is
            // returned as it is.
            return ServiceUtil.CurrentServiceUtilInstance.QueryHelper.SaveMessage(message, addressList, false);
        }
    }
}
