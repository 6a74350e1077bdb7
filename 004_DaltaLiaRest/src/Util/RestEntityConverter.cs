using System.Reflection;

namespace DaltaLia.Rest.Util
{
    public static class RestEntityConverter
    {
        /// <summary>
        /// Copies every readable public property of source into the writable public property of
        /// the same name and a compatible type on target, and returns target.
        /// </summary>
        public static object SimpleConversion(object source, object target)
        {
            foreach (PropertyInfo from in source.GetType().GetProperties())
            {
                PropertyInfo to = target.GetType().GetProperty(from.Name);
                if (from.CanRead && to != null && to.CanWrite && to.PropertyType.IsAssignableFrom(from.PropertyType))
                {
                    to.SetValue(target, from.GetValue(source, null), null);
                }
            }
            return target;
        }
    }
}
