using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// Hands out one open SqlConnection per managed thread and keeps it for the life of the pool;
    /// connections are never closed or removed here.
    /// </summary>
    public class ConnectionPool
    {
        #region private member
        private Dictionary<Int32, IDbConnection> threadConnectionMap;
        #endregion

        #region public property
        public string ConnectionString { get; private set; }
        public IDbConnection Connection
        {
            get
            {
                // The lock guards the dictionary, since concurrent Add calls on a Dictionary are
                // not thread-safe.
                lock (threadConnectionMap)
                {
                    Int32 threadId = Thread.CurrentThread.ManagedThreadId;
                    IDbConnection connection = null;
                    if (threadConnectionMap.ContainsKey(threadId))
                    {
                        connection = threadConnectionMap[threadId];
                    }
                    else
                    {
                        // Opened before being stored, so every connection in the map is already
                        // open when first returned.
                        connection = new SqlConnection(ConnectionString);
                        connection.Open();
                        threadConnectionMap.Add(threadId, connection);
                    }

                    return connection;
                }//lock
            }//get
        }
        #endregion

        #region ctor
        public ConnectionPool(string connectionString)
        {
            threadConnectionMap = new Dictionary<Int32, IDbConnection>();
            this.ConnectionString = connectionString;
        }
        #endregion
    }
}
