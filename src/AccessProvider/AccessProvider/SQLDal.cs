/*
 * Wraps Enterprise Library data access for a photo table: it runs text SQL or stored procedures
 * for row counts, datasets and readers, and writes DataSet changes back through a SQL Server or
 * OleDb data adapter. Each public method creates its own Database object from configuration,
 * builds a command and executes it, so no connection or command state is shared between calls. The
 * two update paths build insert, update and delete commands from the same column list. They hang a
 * RowUpdated handler on the adapter before calling Update. The SQL Server handler skips rows that
 * failed. The OleDb handler copies each new identity value into the row's ID column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Data.OleDb;

using MyAccessProvider.Classes;

namespace MyAccessProvider
{
    class SQLDal
    {
        #region Save code for creating commands.
        /**Save code for creating commands. */

        public void AddSqlCommandsToTheCache()
        {
            object[] spParms;
            string strSp;

            //Dynamic sql statements
            spParms = new object[] { 0 };
            // Uses the default configured database; the six calls below each build a command from
            // fixed SQL text or a procedure name plus a sample parameter array, and the returned
            // commands are not kept by this method.
            Microsoft.Practices.EnterpriseLibrary.Data.Database db =
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();

            db.GetStoredProcCommand(CommandType.Text, "DELETE FROM Photos WHERE (ID = @ID)", spParms);
            spParms = new object[] { 777, 555 };
            db.GetStoredProcCommand(CommandType.Text, "INSERT INTO Photos (RL, L1) VALUES (@RL, @L1)", spParms);
            spParms = new object[] { 777, 555, 777, 555, "ItemType", "Name", "Desc", 0};
            db.GetStoredProcCommand(CommandType.Text, "UPDATE Photos SET L1 = @L1, L2 = @L2, L3 = @L3, Level = @Level, ItemType = @ItemType, " + 
                "Name = @Name, Desc = @Desc WHERE RL = @RL", spParms);

            //SQL with stored procedures
            spParms = new object[] { 0 };
            strSp = "proc_PhotosDelete";
            db.GetStoredProcCommand(CommandType.StoredProcedure, strSp, spParms);

            // The insert and update procedures are both given nine values in the same order,
            // starting with the 0 placed where the delete call passes its single value.
            spParms = new object[] { 0, 777, 555, 10, 11, 12, "ItemType", "Name", "Desc" };
            strSp = "proc_PhotosInsert";
            db.GetStoredProcCommand(CommandType.StoredProcedure, strSp, spParms);
            spParms = new object[] { 0, 777, 555, 10, 11, 12, "ItemType", "Name", "Desc" };
            strSp = "proc_PhotosUpdate";
            db.GetStoredProcCommand(CommandType.StoredProcedure, strSp, spParms);
        }
        #endregion

        #region Execution code for action queries.
        /**Execution code for action queries.
         */
        public int ExecuteQueryCommand(string SqlQuery, object[] ObjParameters)
        {
            // Builds a text command on the default database from the caller's SQL and parameter
            // values and returns the affected-row count that ExecuteNonQuery reports.
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
            DbCommand dbCommand = 
                db.GetStoredProcCommand(CommandType.Text, SqlQuery, ObjParameters);
            int rows = db.ExecuteNonQuery(dbCommand);
            return rows;
        }

        /// <summary>
        /// Same flow as ExecuteQueryCommand, but the name is run as a stored procedure.
        /// </summary>
        public int ExecuteSPCommand(string strSpName, object[] ObjParameters)
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
            DbCommand dbCommand = 
                db.GetStoredProcCommand(CommandType.StoredProcedure, strSpName, ObjParameters);
            int rows = db.ExecuteNonQuery(dbCommand);
            return rows;
        }

        public int InsertGetIdentity(string strSpName, CommandType Ctype, object[] ObjParameters)
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
            DbCommand dbCommand = db.GetStoredProcCommand(Ctype, strSpName, ObjParameters);
            // The returned value is the affected-row count, not the identity; the identity is only
            // written to the debug output.
            int rows = db.ExecuteNonQuery(dbCommand);
            //1 is the index of the parameter retrieving the result of identity
            int nId = (int)dbCommand.Parameters[1].Value ;
            
            String strdebug = string.Format("Returned Identity: {0} ",
                              nId.ToString());
                              System.Diagnostics.Debug.Print(strdebug);
            return rows;
        }
        #endregion

        public int InsertGetIdentity(string strSpName, CommandType Ctype, object[] ObjParameters, out int nReturnValue)
        {
            // Unlike the other methods, this overload uses the database configured under the name
            // "AccessPhotoAlbum" instead of the default one.
            Microsoft.Practices.EnterpriseLibrary.Data.Database db =
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
            DbCommand dbCommand = db.GetStoredProcCommand(Ctype, strSpName, ObjParameters);
            // The out overload of ExecuteNonQuery fills nReturnValue, which is then passed
            // straight back to the caller alongside the row count.
            int rows = db.ExecuteNonQuery(dbCommand, out nReturnValue);
            System.Diagnostics.Debug.Print("");
            System.Diagnostics.Debug.Print("--------------------------");
            String strdebug = string.Format("Returned Identity: {0} ",
                              nReturnValue.ToString());
            System.Diagnostics.Debug.Print(strdebug);

            return rows;
        }

        /// <summary>
        /// UpdateSqlServerDataSet:  A generic method that generates commands at runtime, and
        /// uses them in the execution of updates using a data adapter.
        /// Rows that could not be written are handled by OnSqlRowUpdated, which is set up
        /// for the row updated event of the SqlDataAdapter.
        /// </summary>
        public int UpdateSqlServerDataSet(DataSet ds, string table, string InsertCommand, string UpdateCommand, string DeleteCommand, string[] cols)
        {
            // Starts at zero so that a caught exception makes the method return 0.
            int rows = 0;
            try
            {
                Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                    Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
                // The connection is not opened here; DbDataAdapter.Update opens a closed
                // connection itself and closes it again when it finishes.
                DbConnection cn = db.CreateConnection();

                // All three commands are built from the same cols array, so the insert, update and
                // delete procedures are bound to the same set of table columns.
                DbCommand insertCommand = db.GetStoredProcCommandWithSourceColumns
                    (InsertCommand, CommandType.StoredProcedure, UpdateType.standard, cols);
                DbCommand updateCommand = db.GetStoredProcCommandWithSourceColumns
                    (UpdateCommand, CommandType.StoredProcedure, UpdateType.standard, cols);
                DbCommand deleteCommand = db.GetStoredProcCommandWithSourceColumns
                    (DeleteCommand, CommandType.StoredProcedure, UpdateType.standard, cols);

                //These commands are DbCommand types
                DbDataAdapter da = PrepareSqlAdapter(db, insertCommand, updateCommand, deleteCommand, cn);
                // A batch size of 0 tells the SqlDataAdapter to send batches as large as the
                // server can handle rather than one row per round trip.
                da.UpdateBatchSize = 0;

                // Update walks the added, modified and deleted rows of the named table, raising
                // RowUpdated for each row, and returns the number of rows written successfully.
                rows = da.Update(ds, table);

                return rows;
            }
            catch (Exception err)
            {
                // Any failure, including a provider mismatch in PrepareSqlAdapter, is shown in the
                // error dialog and the method falls through to return 0.
                Err.ErrorDlg(err, ErrorType.General, "SQLDal");
            }
            return rows;
        }

        private SqlDataAdapter PrepareSqlAdapter(Microsoft.Practices.EnterpriseLibrary.Data.Database database, DbCommand insertCmd, 
                                        DbCommand updateCmd, DbCommand deleteCmd, DbConnection cn)
        {
            
            // All three commands get the same connection so that the adapter runs every statement
            // of one Update call over a single connection.
            insertCmd.Connection = cn;
            updateCmd.Connection = cn;
            deleteCmd.Connection = cn;

            // The cast throws InvalidCastException when the configured database is not a SQL
            // Server provider.
            SqlDataAdapter da = (SqlDataAdapter)database.GetDataAdapter();
            // The handler must be attached before Update is called, because RowUpdated fires
            // during Update.
            da.RowUpdated +=
                new SqlRowUpdatedEventHandler(this.OnSqlRowUpdated);
            da.UpdateCommand = (SqlCommand)updateCmd;
            da.InsertCommand = (SqlCommand)insertCmd;
            da.DeleteCommand = (SqlCommand)deleteCmd;
            return da;
        }

        //Rows that were not written and carry errors are skipped
        private void OnSqlRowUpdated(Object sender, SqlRowUpdatedEventArgs rowThatCouldNotBeWritten)
        {
            // A row that affects no records would otherwise make the adapter raise a concurrency
            // exception; when errors are present, SkipCurrentRow lets Update go on to the next
            // row, and the skipped row is not accepted, so it stays pending.
            if (rowThatCouldNotBeWritten.RecordsAffected == 0)
            {
                //not null
                if (rowThatCouldNotBeWritten.Errors != null)
                {
                    rowThatCouldNotBeWritten.Status = UpdateStatus.SkipCurrentRow;
                }

            }
        }

        //--------------start write changes oledb
        /// <summary>
        /// UpdateOleDataSet:  A generic method that generates commands at runtime, and
        /// uses them in the execution of updates using a data adapter.
        /// </summary>
        /// <param name="InsertCommand">Stored procedure</param>
        /// <param name="UpdateCommand">Stored procedure</param>
        /// <param name="DeleteCommand">Stored procedure</param>
        /// <param name="cols">Column names</param>
        public int UpdateOleDataSet(DataSet ds, string table, string InsertCommand, string UpdateCommand, string DeleteCommand, string[] cols)
        {
            // Follows the same steps as UpdateSqlServerDataSet but uses OleDb types and leaves the
            // adapter's batch size at its default.
            int rows = 0;
            try
            {
                Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                    Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
                DbConnection cn = db.CreateConnection();

                DbCommand insertCommand = db.GetStoredProcCommandWithSourceColumns
                    (InsertCommand, CommandType.StoredProcedure, UpdateType.standard, cols);
                DbCommand updateCommand = db.GetStoredProcCommandWithSourceColumns
                    (UpdateCommand, CommandType.StoredProcedure, UpdateType.standard, cols);
                DbCommand deleteCommand = db.GetStoredProcCommandWithSourceColumns
                    (DeleteCommand, CommandType.StoredProcedure, UpdateType.standard, cols);

                // PrepareOleAdapter casts to OleDb types, so this path needs an OleDb provider in
                // the configuration.
                DbDataAdapter da = PrepareOleAdapter(db, insertCommand, updateCommand, deleteCommand, cn);

                rows = da.Update(ds, table);

                return rows;
            }
            catch (Exception err)
            {
                Err.ErrorDlg(err, ErrorType.General, "SQLDal");
            }
            return rows;
        }

        private OleDbDataAdapter PrepareOleAdapter(Microsoft.Practices.EnterpriseLibrary.Data.Database database, DbCommand insertCmd, 
                                        DbCommand updateCmd, DbCommand deleteCmd, DbConnection cn)
        {
            insertCmd.Connection = cn;
            updateCmd.Connection = cn;
            deleteCmd.Connection = cn;

            // The cast throws InvalidCastException when the configured database is not an OleDb
            // provider.
            OleDbDataAdapter da = (OleDbDataAdapter)database.GetDataAdapter();
            da.RowUpdated += new OleDbRowUpdatedEventHandler(OnOleDbRowUpdated);
            da.UpdateCommand = (OleDbCommand)updateCmd;
            da.InsertCommand = (OleDbCommand)insertCmd;
            da.DeleteCommand = (OleDbCommand)deleteCmd;
            return da;
        }

        // Retrieves the identity of each inserted row
        private void OnOleDbRowUpdated(Object sender, OleDbRowUpdatedEventArgs e)
        {
            // Only inserts that succeeded are handled; failed rows, updates and deletes pass
            // through untouched.
            if (e.Status == UpdateStatus.Continue && e.StatementType == StatementType.Insert)
            {
                // @@IDENTITY is scoped to the connection, so the query must run on the insert
                // command's own connection, which the adapter keeps open for the whole Update
                // call.
                OleDbCommand cmdNewID = new OleDbCommand("SELECT @@IDENTITY", e.Command.Connection);
                cmdNewID.CommandType = CommandType.Text;
                // Requires an ID column in the table; for example, if the insert produced identity
                // 42, the scalar text "42" is parsed and stored in Row["ID"], and a null result
                // would throw.
                e.Row["ID"] = int.Parse(cmdNewID.ExecuteScalar().ToString());

                System.Diagnostics.Debug.Print("");
                String strdebug = string.Format("Returned Identity from Adapter update : {0} ",
                                  e.Row["ID"].ToString());
                System.Diagnostics.Debug.Print(strdebug);
                System.Diagnostics.Debug.Print("");
                
                //accept changes immediately, because the dataset was used to update
                //it therefore now matches the database.
                e.Row.AcceptChanges();
            }
        }
        //-----------------------end write changes oledb
        #region Execution code for queries that generate a dataset.
        /**Execution code for queries that generate a dataset
         */

        public DataSet GetDataSet(string strSql)
        {
            // Runs the text as a SQL string on the default database and returns the new DataSet
            // that ExecuteDataSet fills.
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
            DbCommand dbCommand = db.GetSqlStringCommand(strSql);
            DataSet ds = db.ExecuteDataSet(dbCommand);
            return ds;
        }

        public DataSet GetDataSet(DataSet ds, string strStoredProc)
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
            DbCommand dbCommand = db.GetStoredProcCommand(strStoredProc);
            // The incoming ds is replaced by the new DataSet rather than filled, so callers must
            // use the return value.
            ds = db.ExecuteDataSet(dbCommand);
            return ds;
        }
        #endregion

        #region Execution code for queries that return Reader obj
        /**Execution code for queries that return Reader obj
         */
        /// <summary>
        /// Executes a sql string and returns a reader over the results.
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <returns></returns>
        public IDataReader GetReader(string sqlCommand)
        {
            // The reader is returned still open, so the caller owns it and must close it to
            // release the underlying connection.
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCommand);
            IDataReader reader = db.ExecuteReader(dbCommand);
            return reader;
        }

        public IDataReader GetReaderWithSp(string strStoredProc)
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = 
                Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();
            // Runs the procedure without parameters; like GetReader, it returns an open reader
            // that the caller must close.
            DbCommand dbCommand = db.GetStoredProcCommand(strStoredProc);
            IDataReader reader = db.ExecuteReader(dbCommand);
            return reader;
        }
        #endregion
        /// <summary>
        /// standard is 0 and optimistic follows as 1; the update methods in this class pass
        /// standard when building their commands.
        /// </summary>
        enum UpdateType
        {
            standard = 0,
            optimistic
        }  
    }
}
