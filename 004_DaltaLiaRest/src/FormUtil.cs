/*
 * Turns an object's DataMember-named properties into URL query or form strings by reflection.
 * toFORM emits one name=value pair per member, while toPrefixedFORM puts every member under one
 * shared query key as name:value. Both format the value as a string and skip empty results. They
 * escape the trimmed value with Uri.EscapeDataString and swallow any exception, returning whatever
 * was built up to that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Runtime.Serialization;

namespace DaltaLia.Rest
{
    public class FORMUtil
    {

        /// <summary>
        /// Defaults to the '?'-prefixed query form.
        /// </summary>
        public String toFORM(Object p1Data)
        {
            return toFORM(p1Data, true);
        }

        /// <summary>
        /// Builds a query string from DataMember-named properties declared on the type itself, not
        /// inherited ones. Values are trimmed and escaped, and empty values are skipped. Without
        /// the prefix it is a form body, which must not start with '?'.
        /// </summary>
        public String toFORM(Object p1Data, bool prefixed)
        {


            StringBuilder sb = new StringBuilder();
            // A null argument throws at GetType and is caught below, giving an empty string.
            try
            {
                TypeInfo ti = p1Data.GetType().GetTypeInfo();
                var attrs = ti.GetCustomAttributes(true);

                foreach (PropertyInfo prop in ti.DeclaredProperties)
                {
                    string pn = null;
                    String val = null;

                    var attrs1 = prop.GetCustomAttributes(true);
                    foreach (var attr in attrs1)
                    {
                        if (attr is DataMemberAttribute)
                        {
                            DataMemberAttribute dm = (DataMemberAttribute)attr;
                            pn = dm.Name;
                            break;
                        }
                    }
                    // Concatenating with "" turns a null property value into "", which the next
                    // test skips; zero and false still produce "0" and "False".
                    if (pn != null) { val = "" + prop.GetValue(p1Data); }

                    // For example, properties named "id" = 5 and "name" = " Ann Lee ", in that
                    // order, give "?id=5&name=Ann%20Lee" when prefixed, or "id=5&name=Ann%20Lee"
                    // without.
                    if (pn != null && val != null && val.Trim().Length > 0)
                    {
                        // The first pair is prefixed with '?' when asked, and later pairs with '&'.
                        if (sb.Length > 1)
                        {
                            sb.Append("&");
                        }
                        else if (prefixed)
                        {
                            sb.Append("?");
                        }

                        sb.Append(pn);
                        sb.Append("=");
                        sb.Append(Uri.EscapeDataString(val.Trim()));

                    }
                }
            }
            catch (Exception)
            {

            }
            return sb.ToString();
        }

        public String toPrefixedFORM(String prefix, Object p1Data)
        {
            return toPrefixedFORM(prefix, p1Data, null);
        }


        /// <summary>
        /// Unlike toFORM, GetRuntimeProperties includes inherited properties, and the output always
        /// starts with '?'. Properties whose DataMember name is in exlusionList are skipped; a null
        /// list excludes nothing.
        /// </summary>
        public String toPrefixedFORM(String prefix, Object p1Data, List<String> exlusionList)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                System.Type myType = p1Data.GetType();
                TypeInfo ti = p1Data.GetType().GetTypeInfo();

                foreach (PropertyInfo prop in myType.GetRuntimeProperties())
                {
                    string pn = null;
                    String val = null;

                    var attrs = prop.GetCustomAttributes(true);
                    foreach (var attr in attrs)
                    {
                        if (attr is DataMemberAttribute)
                        {
                            DataMemberAttribute dm = (DataMemberAttribute)attr;
                            pn = dm.Name;
                            break;
                        }
                    }
                    if (pn != null)
                    {
                        if (!(exlusionList != null && exlusionList.Contains(pn)))
                        {
                            val = "" + prop.GetValue(p1Data);
                            if (val != null && val.Trim().Length > 0)
                            {
                                if (sb.Length > 1)
                                {
                                    sb.Append("&");
                                }
                                else
                                {
                                    sb.Append("?");
                                }

                                // Each pair repeats the caller's prefix as the key and carries the
                                // member name, unescaped, before a colon: prefix "f" with "id" = 5
                                // and "name" = "Ann" gives "?f=id:5&f=name:Ann".
                                sb.Append(prefix);
                                sb.Append("=");
                                sb.Append(pn + ":" + Uri.EscapeDataString(val.Trim()));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return sb.ToString();

        }
    }
}
