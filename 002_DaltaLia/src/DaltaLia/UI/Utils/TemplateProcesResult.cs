using System.Collections.Generic;

namespace DaltaLia.UI.Utils
{
    /// <summary>
    /// The texts a template gives, one per address; a result is good unless marked otherwise.
    /// </summary>
    public class TemplateProcesResult
    {
        public TemplateProcesResult()
        {
            Result = true;
            MessageList = new List<string>();
        }

        public bool Result { get; set; }

        public List<string> MessageList { get; set; }
    }
}
