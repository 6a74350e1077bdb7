using System;
using Drarodor.Rest.Entity;

namespace DaltaLia.UI.Utils
{
    /// <summary>
    /// One outgoing message built from the worksheet: sender, address, text and delivery time.
    /// </summary>
    public class P1ExcelMessage
    {
        public Msisdn Source { get; set; }

        public string Address { get; set; }

        public string Message { get; set; }

        public DateTime? DeliverAt { get; set; }
    }
}
