using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.EntityClient;
using System.Linq;
using System.Data.SqlClient;

namespace DaltaLia.Database.Utils
{
    public static class QueryExtension
    {
        /// <summary>
        /// Test if query is ObjectQuery, if not, create one.
        /// </summary>
        /// <typeparam name="TEntity">TEntity Type</typeparam>
        /// <param name="context">Database context</param>
        /// <param name="query">Query instance</param>
        /// <returns>return ObjectQuery</returns>
        public static ObjectQuery GetObjectQuery<TEntity>(DbContext context, IQueryable query) where TEntity : class
        {
            // An ObjectQuery is returned as is, and context may then be null. Otherwise the
            // expression is replayed against an ObjectSet of TEntity. The result is null if that
            // provider does not yield an ObjectQuery.
            if (query is ObjectQuery)
                return query as ObjectQuery;

            if (context == null)
                throw new ArgumentException("Paramter cannot be null", "context");
            return ((IQueryable)((IObjectContextAdapter)context).ObjectContext.CreateObjectSet<TEntity>()).Provider.CreateQuery(query.Expression) as ObjectQuery;
        }

        /// <summary>
        /// Get Sql Command from query
        /// </summary>
        /// <param name="query">ObjectQuery instance</param>
        /// <param name="connection"></param>
        /// <param name="command"></param>
        public static void GetSqlCommand(ObjectQuery query, ref SqlConnection connection, ref SqlCommand command)
        {
            if (query == null)
                throw new ArgumentException("Paramter cannot be null", "query");
            // Only missing objects are created. A command passed in is left untouched, parameters
            // included. The connection is never opened here.
            if (connection == null)
                connection = new SqlConnection(GetConnectionString(query));
            if (command == null)
            {
                command = new SqlCommand(GetSqlString(query), connection);
                // Sepecify parameter object
                foreach (ObjectParameter parameter in query.Parameters)
                    command.Parameters.AddWithValue(parameter.Name, parameter.Value);
            }
        }

        /// <summary>
        /// Get connection string via query
        /// </summary>
        /// <param name="query">ObjectQuery instance</param>
        /// <returns></returns>
        public static string GetConnectionString(ObjectQuery query)
        {
            if (query == null)
                throw new ArgumentException("Paramter cannot be null", "query");
            // This is the store connection string for the database provider, not the entity
            // connection string with metadata.
            return (query.Context.Connection as EntityConnection).StoreConnection.ConnectionString;
            
        }
        /// <summary>
        /// Get sql string from query.
        /// </summary>
        /// <param name="query">Query instance</param>
        /// <returns></returns>
        public static string GetSqlString(ObjectQuery query)
        {
            if (query == null)
                throw new ArgumentException("Paramter cannot be null", "query");
            // ToTraceString gives SQL with parameter placeholders. The values travel separately in
            // query.Parameters.
            return query.ToTraceString();
        }
    }
}
