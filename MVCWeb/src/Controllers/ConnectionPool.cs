using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// Hands out one open SqlConnection per managed thread and keeps it while the thread lives;
    /// a thread's connection is replaced only when it is no longer open.
    /// </summary>
    public class ConnectionPool
    {
        #region private member
        private Dictionary<Thread, IDbConnection> threadConnectionMap;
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
                    Thread thread = Thread.CurrentThread;
                    IDbConnection connection = null;
                    if (threadConnectionMap.ContainsKey(thread) && threadConnectionMap[thread].State == ConnectionState.Open)
                    {
                        connection = threadConnectionMap[thread];
                    }
                    else
                    {
                        // The connections of threads that have ended, and a broken or closed one of
                        // this thread, are released.
                        foreach (Thread released in threadConnectionMap.Keys.Where(t => !t.IsAlive || t == thread).ToList())
                        {
                            threadConnectionMap[released].Dispose();
                            threadConnectionMap.Remove(released);
                        }

                        // Opened before being stored, so every connection in the map is already
                        // open when first returned.
                        connection = new SqlConnection(ConnectionString);
                        connection.Open();
                        threadConnectionMap.Add(thread, connection);
                    }

                    return connection;
                }//lock
            }//get
        }
        #endregion

        #region ctor
        public ConnectionPool(string connectionString)
        {
            threadConnectionMap = new Dictionary<Thread, IDbConnection>();
            this.ConnectionString = connectionString;
        }
        #endregion
    }
}
