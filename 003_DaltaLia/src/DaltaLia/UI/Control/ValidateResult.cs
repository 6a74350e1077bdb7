/*
 * Holds one message string, which starts as an invalid-range notice and can be read or replaced
 * through Message.
 */
using System;

namespace DaltaLia.UI.Control
{
    public class ValidateResult
    {
        private string msg = "Invalid Range Selected";
        public ValidateResult()
        {
        }

        /**
         *  Informs user of issues
         * */
        public string Message
        {
            set
            {
                msg = value;
            }
            get
            {
                return msg;
            }
        }


    }
}
