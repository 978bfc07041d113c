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
    /// a thread's connection is replaced only when it is no longer open.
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
                    if (threadConnectionMap.ContainsKey(threadId) && threadConnectionMap[threadId].State == ConnectionState.Open)
                    {
                        connection = threadConnectionMap[threadId];
                    }
                    else
                    {
                        // A broken or closed connection of this thread is released and replaced.
                        if (threadConnectionMap.ContainsKey(threadId))
                            threadConnectionMap[threadId].Dispose();

                        // Opened before being stored, so every connection in the map is already
                        // open when first returned.
                        connection = new SqlConnection(ConnectionString);
                        connection.Open();
                        threadConnectionMap[threadId] = connection;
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
