/*
 * Converts objects to and from JSON with DataContractJsonSerializer.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;

namespace DaltaLia.Rest
{
    public class JSONUtil
    {
        /// <summary>
        /// Serializes into a memory stream and rewinds it to position 0 so the reader gets the
        /// whole text; a null obj throws at GetType.
        /// </summary>
        public String toJSON(Object obj)
        {
            System.Type type = obj.GetType();
            MemoryStream stream = new MemoryStream();

            new DataContractJsonSerializer(type).WriteObject(stream, obj);

            stream.Position = 0;
            return new StreamReader(stream).ReadToEnd();
        }

        /// <summary>
        /// Disposes the stream it is given. On a parse failure it writes the message and stack
        /// trace to the console and returns null.
        /// </summary>
        public object toObject(Type aType, MemoryStream stream)
        {
            using (stream)
            {
                try
                {
                    return new DataContractJsonSerializer(aType).ReadObject(stream);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Failed converting object from stream : Error : " + e.Message);
                    Console.WriteLine("Failed converting object from stream : Error : " + e.StackTrace);
                    return null;
                }
            }
        }
    }
}
