/*
 * Classifies a contact address as email, IM, pager, phone or unknown, and maps addresses and form
 * field names to short device markers. getType decides the class. An '@' means email and an 'IM-'
 * prefix means IM. A call-sign pattern, a listed numeric prefix or a numeric address of 6 to 8
 * characters means pager, and any other non-empty numeric address means phone. getDeviceName turns
 * the type into a name through a dictionary on one shared static instance, and
 * getDeviceIDByAddress turns that name into a marker. parsePhoneAddress separately normalises a
 * written number.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace DaltaLia.Database.Utils
{
    public class AddressValidation
    {
        /// <summary>
        /// Shared instance through which the static methods reach the type-name dictionary and the
        /// protected instance checks.
        /// </summary>
        private static AddressValidation aVal = new AddressValidation();

        public enum Type {
            PAGER = 0,
            PHONE = 1,
            EMAIL = 2,
            IM = 3,
            SMART = 4,
            UNKNOWN = 5
        }

        /// <summary>
        /// IM has no entry, so getDeviceName falls back to "Smart" for it.
        /// </summary>
        private Dictionary<Type, string> typeDictionary = new Dictionary<Type,string>();

        public AddressValidation()
        {
            typeDictionary.Add(Type.EMAIL, "email");
            typeDictionary.Add(Type.PAGER, "pager");
            typeDictionary.Add(Type.SMART, "smart");
            typeDictionary.Add(Type.PHONE, "phone");
            typeDictionary.Add(Type.UNKNOWN, "");
        }

        /// <summary>
        /// phone2 and phone3 add a "(2)" or "(3)" suffix to the phone marker; null or an
        /// unrecognised field gives an empty string.
        /// </summary>
        public static String getDeviceIDByField(String fieldName)
        {
            if (fieldName == null)
                return "";
            if (fieldName.Equals("phone1") || fieldName.Equals("phone2") || fieldName.Equals("phone3"))
            {
                if (fieldName.Equals("phone2"))
                    return "\ue13a(2)";
                if (fieldName.Equals("phone3"))
                    return "\ue13a(3)";
                return "\ue13a";
            } else if (fieldName.Equals("email"))
                return "@";
            else if (fieldName.Equals("pager"))
                return "\ue147";
            else if (fieldName.Equals("smart"))
                return "\ue134";
            return "";
        }

        public static String getDeviceNameByField(String fieldName)
        {
            if (fieldName.Equals("phone1") || fieldName.Equals("phone2") || fieldName.Equals("phone3"))
                return "phone";
            return fieldName;
        }

        /// <summary>
        /// An IM address gets the name "Smart", which does not equal "smart", and an unknown one
        /// gets "", so both return an empty string.
        /// </summary>
        public static String getDeviceIDByAddress(String addr)
        {
            String deviceName = getDeviceName(addr);
            if (deviceName.Equals("phone"))
                return "\ue13a";
            else if (deviceName.Equals("email"))
                return "@";
            else if (deviceName.Equals("pager"))
                return "\ue147";
            else if (deviceName.Equals("smart"))
                return "\ue134";
            return "";
        }

        /// <summary>
        /// Because '@' is one of the four markers, any email address also returns true.
        /// </summary>
        public static bool containsDeviceID(string addr)
        {
            if (addr.Contains("\ue13a") || addr.Contains("@") || addr.Contains("\ue147") || addr.Contains("\ue134"))
                return true;
            return false;
        }

        public static string getDeviceName(String addr)
        {
            Type t = getType(addr);
            if (aVal.typeDictionary.ContainsKey(t))
                return aVal.typeDictionary[t];
            return "Smart";
        }

        public static Type getType(string addr)
        {
            String upper = null;
            if (addr!=null)
                upper = addr.ToUpper();
            // Checks run in order and the first match wins, so "AB123@x" is EMAIL even though it
            // also fits the call-sign pattern.
            if (addr.IndexOf('@') != -1)
                return AddressValidation.Type.EMAIL;
            else if (upper.StartsWith("IM-"))
                return Type.IM;
            else if (aVal.validCallSign(addr))
                return AddressValidation.Type.PAGER;
            else if (aVal.validNumericAddress(addr))
            {
                // Example: "07623123456" starts with 07623, so PAGER. "07700900123" matches no
                // prefix and has 11 characters, so PHONE. "123456" has a trimmed length of 6, so
                // PAGER. Prefixes are tested on the untrimmed string, so " 07623123456" comes out
                // as PHONE.
                if (addr.StartsWith("07623") || addr.StartsWith("447623") || addr.StartsWith("076542") || addr.StartsWith("4476542") ||
                    addr.StartsWith("076543") || addr.StartsWith("4476543") || addr.StartsWith("076545") || addr.StartsWith("4476545") ||
                    addr.StartsWith("076546") || addr.StartsWith("07640") || addr.StartsWith("447640") || addr.StartsWith("4476546") ||
                    (addr.Trim().Length < 9 && addr.Trim().Length > 5))
                    return AddressValidation.Type.PAGER;
                else if (addr.StartsWith("076591") || addr.StartsWith("4476591") || addr.StartsWith("004476591") || addr.StartsWith("076593") ||
                    addr.StartsWith("4476593") || addr.StartsWith("004476593") || addr.StartsWith("076594") || addr.StartsWith("4476594") ||
                    addr.StartsWith("004476594") || addr.StartsWith("076595") || addr.StartsWith("4476595") || addr.StartsWith("004476595") ||
                    addr.StartsWith("076596") || addr.StartsWith("4476596") || addr.StartsWith("004476596") || addr.StartsWith("076598") ||
                    addr.StartsWith("4476598") || addr.StartsWith("004476598") || addr.StartsWith("07699") || addr.StartsWith("447699") ||
                    addr.StartsWith("00447699"))
                    return AddressValidation.Type.PAGER;
                else if (addr.StartsWith("076260") || addr.StartsWith("4476260") || addr.StartsWith("004476260") || addr.StartsWith("076264") ||
                    addr.StartsWith("4476264") || addr.StartsWith("004476264") || addr.StartsWith("076265") || addr.StartsWith("4476265") ||
                    addr.StartsWith("004476265") || addr.StartsWith("076268") || addr.StartsWith("4476268") || addr.StartsWith("004476268") ||
                    addr.StartsWith("076269") || addr.StartsWith("4476269") || addr.StartsWith("004476269") || addr.StartsWith("076440") ||
                    addr.StartsWith("4476440") || addr.StartsWith("004476440") || addr.StartsWith("076441") || addr.StartsWith("4476441") ||
                    addr.StartsWith("004476441") || addr.StartsWith("07693") || addr.StartsWith("447693") || addr.StartsWith("00447693"))
                    return AddressValidation.Type.PAGER;
                else if (addr != "")
                    return Type.PHONE;
            }
            // Reached for an empty string, which passes the numeric check but matches no prefix,
            // and for text such as "hello" that is neither numeric nor a call sign.
            return Type.UNKNOWN;
        }

        protected bool validEmail(string addr)
        {
            try
            {
                string user = addr.Substring(0, addr.IndexOf('@'));
                string pattern1 = @"^\w+([\.'-]?\w+)*";
                bool isOk1 = Regex.IsMatch(user, pattern1);

                string domain = addr.Substring(addr.IndexOf('@') + 1);
                string pattern2 =
                      @"\w+([\.'-]?\w+)*(\.\w{2,4})+$";
                bool isOk2 = Regex.IsMatch(domain, pattern2);

                if (isOk1 && isOk2)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fax-, bb- and tts- prefixes are rejected case-insensitively, then all-numeric text. The
        /// pattern is unanchored: "AB12" and "x-AB12" match, while "AB" fails for lack of a
        /// trailing digit.
        /// </summary>
        protected bool validCallSign(string addr)
        {
            if (addr != null)
            {
                string lo = addr.ToLower().Trim();
                if (lo.StartsWith("fax-"))
                    return false;
                if (lo.StartsWith("bb-"))
                    return false;
                if (lo.StartsWith("tts-"))
                    return false;

                addr = addr.Trim();

                if (validNumericAddress(addr))
                    return false;
                string pattern = @"[A-Za-z]{1}[A-Za-z0-9]{1,10}[0-9]{1,15}";
                if (Regex.IsMatch(addr, pattern)) return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same steps as validCallSign, but public and with at most 10 trailing digits in the
        /// pattern.
        /// </summary>
        public bool isCallSign(string addr)
        {
            if (addr != null)
            {
                string lo = addr.ToLower().Trim();
                if (lo.StartsWith("fax-"))
                    return false;
                if (lo.StartsWith("tts-"))
                    return false;
                if (lo.StartsWith("bb-"))
                    return false;

                addr = addr.Trim();

                if (validNumericAddress(addr))
                    return false;
                string pattern = @"[A-Za-z]{1}[A-Za-z0-9]{1,10}[0-9]{1,10}";
                if (Regex.IsMatch(addr, pattern)) return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Trimmed text made only of digits and whitespace passes at once, even when empty.
        /// Otherwise digits are gathered and any other character below 127 returns false, while
        /// characters at 127 and above are passed over. So "0762€3456" is accepted and "0762-3456"
        /// fails at '-'.
        /// </summary>
        protected bool validNumericAddress(String addr)
        {
            addr = addr.Trim();
            string pattern = @"^[0-9\s]*$";
            if (Regex.IsMatch(addr, pattern)) return true;
            char[] chars = addr.ToCharArray();
            String str = "";

            for (int i = 0; i < chars.Length; i++)
            {
                Char c = addr[i];
                int codepoint = char.ConvertToUtf32(addr, i);
                if (codepoint > 47 && codepoint < 58)
                    str += c.ToString();
                else if (codepoint < 127)
                    return false;
            }

            if (Regex.IsMatch(str, pattern)) return true;
            return false;
        }

        /// <summary>
        /// Every separator is removed: "07 62-3" with { ' ', '-' } gives "07623", and a null stemp
        /// splits on whitespace.
        /// </summary>
        private String removeIllegalChar(string addr, char[] stemp)
        {
            addr = addr.Trim();
            String str = "";
            String[] sarr = null;
            if (stemp != null)
                sarr = addr.Split(stemp);
            else
                sarr = addr.Split();
            foreach (String s in sarr)
            {
                str += s;
            }
            return str;
        }

        /// <summary>
        /// Trace: "Home (+44 0 7623 123456)" keeps the text inside the brackets, "+44 0 7623
        /// 123456". Spaces are dropped because no '[' is present, giving "+4407623123456". The '+'
        /// is stripped, giving "4407623123456", and 440 becomes 44, giving "447623123456".
        /// </summary>
        public static String parsePhoneAddress(String addr)
        {
            if (addr.Contains("(") && addr.Contains(")"))
                addr = addr.Substring(1 + addr.IndexOf("("), Math.Max(0, addr.IndexOf(")") - addr.IndexOf("(") - 1)).Trim();
            if (addr.IndexOf("[") == -1)
                addr = addr.Replace(" ", "");
            if (addr.StartsWith("+"))
                addr = addr.Substring(1);
            if (addr.StartsWith("00"))
                addr = addr.Substring(2);
            if (addr.StartsWith("440"))
                addr = "44" + addr.Substring(3);
            return addr;
        }
    }
}
