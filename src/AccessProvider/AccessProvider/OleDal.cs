using System;
using System.Diagnostics;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Windows.Forms;
using MyAccessProvider.Classes;

namespace MyAccessProvider
{
    class OleDal
    {
        //Enum to set the type of sql to be used for update
        #region declarations .. do not touch
        private enum UpdateType
        {
            standard, //use parameter values from table column
            optimistic //use parameter values from updated table column
        }
        #endregion
        public void AddSqlCommandsToTheCache()
        {
            Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
            object[] objParameters;
            string strSql;
            string strSpname;

            objParameters = new object[]{
                            0 //RL
                            };
            strSql = "DELETE FROM Photos WHERE (ID = ?)";
            //execute 1 only to add the command to the cache
            db.GetStoredProcCommand(CommandType.Text, strSql, objParameters);
            //------------------------------------
            objParameters = new object[]{
                            777 //RL
                            ,555 //L1
                            };
            strSql = "INSERT INTO Photos (RL, L1) VALUES (?, ?)";
            //execute 1 only to add the command to the cache
            db.GetStoredProcCommand(CommandType.Text, strSql, objParameters);
            //------------------------------------
            // update statement where clause contains parameter names equal to previous values
            objParameters = new object[]{
                            777 //RL
                            ,555 //L1
                            ,0 //RL
                            };
            // OleDb parameters are positional, so the array order must follow the ? marks: the two
            // SET values first, then the WHERE value.
            strSql = "UPDATE Photos SET RL = ?, L1 = ? WHERE RL = ?";
            //execute 1 only to add the command to the cache
            db.GetStoredProcCommand(CommandType.Text, strSql, objParameters);
            //----------------------------------
            objParameters = new object[]{
                            0 //RL
                            };
            strSpname = "proc_PhotosDelete";
            //execute 1 only to add the command to the cache
            db.GetStoredProcCommand(CommandType.StoredProcedure, strSpname, objParameters);
            //-----------------------------------
            objParameters = new object[]{
                                    777
                                    ,555 
                                    ,10 
                                    ,11
                                    ,12 
                                    ,"ItemType"
                                    ,"Name"
                                    ,"Desc"
                                   };
            strSpname = "proc_PhotosInsert";
            //execute 1 only to add the command to the cache
            db.GetStoredProcCommand(CommandType.StoredProcedure, strSpname, objParameters);
            //------------------------------------
            objParameters = new object[]{
                             0
                            ,777 //RL
                            ,555 //L1
                            ,10 //L2
                            ,11 //L3
                            ,12 //L4
                            ,"ItemType"
                            ,"Name"
                            ,"Desc"
                            };
            strSpname = "proc_PhotosUpdate";
            //execute 1 only to add the command to the cache
            db.GetStoredProcCommand(CommandType.StoredProcedure, strSpname, objParameters);
        }
        public int ExecuteQueryCommand(string SqlQuery, object[] ObjParameters)
        {
            Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
            DbCommand cmd;
            cmd = db.GetStoredProcCommand(CommandType.Text, SqlQuery, ObjParameters);
            int rows = db.ExecuteNonQuery(cmd);
            return rows;
        }
        public int ExecuteSPCommand(string strSpName, object[] ObjParameters)
        {
            Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
            DbCommand cmd;
            cmd = db.GetStoredProcCommand(CommandType.StoredProcedure, strSpName, ObjParameters);
            int rows = db.ExecuteNonQuery(cmd);
            return rows;
        }
        public int InsertGetIdentity(string strSpName, CommandType Ctype, object[] ObjParameters)
        {
            // Uses the default database, not "AccessPhotoAlbum" as every other method does.
            Database db = DatabaseFactory.CreateDatabase();
            DbCommand cmd;
            cmd = db.GetStoredProcCommand(Ctype, strSpName, ObjParameters);
            int rows = db.ExecuteNonQuery(cmd);
            // The last parameter is read as the identity, so it must be last and hold an int. The
            // cast throws if it is null or another type.
            int intReturn = (int)cmd.Parameters[ObjParameters.Length - 1].Value;
            string strdebug = string.Format("Returned Identity: {0} ", intReturn.ToString());
            Debug.Print(strdebug);
            // Returns the affected row count. The identity only goes to debug output.
            return rows;
        }
        /// <summary>
        /// Get Return Value fron stored procedure
        /// </summary>
        public int InsertGetIdentity(string strSpName, CommandType Ctype, object[] ObjParameters, out int nReturnValue)
        {
            Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
            DbCommand cmd;
            cmd = db.GetStoredProcCommand(Ctype, strSpName, ObjParameters);
            // The return value comes back through nReturnValue, while the method result is still
            // the row count.
            int rows = db.ExecuteNonQuery(cmd, out nReturnValue);
            Debug.Print("");
            Debug.Print("--------------------------");
            string strdebug = string.Format("Returned Identity: {0} ", nReturnValue.ToString());
            Debug.Print(strdebug);

            return rows;
        }        
        public int UpdateOleDataSet(DataSet ds, string table, string InsertCommand, string UpdateCommand, string DeleteCommand, string[] cols)
        {
            int iRetOfRowupdates = 0;

            try
            {
                Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
                DbConnection cn = db.CreateConnection();

                DbCommand insCmd = db.GetStoredProcCommandWithSourceColumns(InsertCommand, CommandType.StoredProcedure, OleDal.UpdateType.standard, cols);
                //optimistic update type names parameter to use names values from .. not original values
                DbCommand updCmd = db.GetStoredProcCommandWithSourceColumns(UpdateCommand, CommandType.StoredProcedure, OleDal.UpdateType.optimistic, cols);
                // Delete is built as text while insert and update are stored procedures. All three
                // map parameters from the same cols list.
                DbCommand delCmd = db.GetStoredProcCommandWithSourceColumns(DeleteCommand, CommandType.Text, OleDal.UpdateType.standard, cols);
                OleDbDataAdapter adap = PrepareOleAdapter(db, insCmd, updCmd, delCmd, cn);
                // Sends the table's inserted, modified and deleted rows. RowUpdated fires once for
                // each row.
                iRetOfRowupdates = adap.Update(ds, table);

                return iRetOfRowupdates;
            }
            catch (Exception exp)
            {
                // Failures are shown in a dialog and 0 is returned, so callers see the same result
                // as when there were no changes.
                Err.ErrorDlg(exp, ErrorType.General, "OleDal");
                return iRetOfRowupdates;
            }
        }
        private OleDbDataAdapter PrepareOleAdapter(Database database, DbCommand insertCmd, DbCommand updateCmd, DbCommand deleteCmd, DbConnection cn) //
        {
            //WE can pass from a single program call the command used for inserting    
            insertCmd.Connection = cn;
            updateCmd.Connection = cn;
            deleteCmd.Connection = cn;

            OleDbDataAdapter adapter = (OleDbDataAdapter)database.GetDataAdapter();
            //in order to get back the identity value must revert to row update events
            adapter.RowUpdated += new OleDbRowUpdatedEventHandler(OnOleDbRowUpdated);

            adapter.UpdateCommand = (OleDbCommand)updateCmd; //returns nothing
            adapter.InsertCommand = (OleDbCommand)insertCmd; //returns identity
            adapter.DeleteCommand = (OleDbCommand)deleteCmd; //nothing

            return adapter;
        }
        private void OnOleDbRowUpdated(object sender, OleDbRowUpdatedEventArgs e)
        {
            //command used was an insert.
            if (e.Status == UpdateStatus.Continue && e.StatementType == StatementType.Insert)
            {
                //get database specific data command
                OleDbCommand cmd = new OleDbCommand("SELECT @@IDENTITY", e.Command.Connection);
                cmd.CommandType = CommandType.Text;

                //get last inserted id
                e.Row["ID"] = int.Parse(cmd.ExecuteScalar().ToString());
                Debug.Print("");
                string strdebug = string.Format("Returned Identity from Adapter update : {0} ", e.Row["ID"].ToString());
                Debug.Print(strdebug);
                Debug.Print("");

                //accept changes on
                e.Row.AcceptChanges();
            }

        }
        /// <summary>
        /// The reader is returned open. The caller must dispose it to release it.
        /// </summary>
        public IDataReader GetReaderWithSp(string strStoredProc) //returns the reader object
        {
            Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
            //Create the DbCommand from a stored procedure using a constant with the Retrieve stored procedure name
            DbCommand cm = db.GetStoredProcCommand(strStoredProc);
            //From the db instance, create a db reader using the db commad object created above
            IDataReader dr = db.ExecuteReader(cm);
            return dr;
        }
        public ComboBox FillCombo(ComboBox cmb, string Storedprocedure, string FieldName)
        {
            try
            {
                Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
                DbCommand cm = db.GetStoredProcCommand(Storedprocedure);
                // Items are cleared before the query runs, so a failure leaves the combo empty or
                // partly filled.
                cmb.Items.Clear();
                ListItem li;

                using (IDataReader dr = db.ExecuteReader(cm))
                {
                    while (dr.Read())
                    {
                        li = new ListItem(dr[FieldName].ToString());
                        cmb.Items.Add(li);
                    }
                }
                return cmb;
            }
            catch (Exception exp)
            {
                Err.ErrorDlg(exp, ErrorType.General, "OleDal");
                return cmb;
            }
        }
        public ComboBox FillCombo(ComboBox cmb, string Storedprocedure, string FieldName, string TableIdNo)
        {
            try
            {
                Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
                DbCommand cm = db.GetStoredProcCommand(Storedprocedure);
                cmb.Items.Clear();
                ListItem li;
                using (IDataReader dr = db.ExecuteReader(cm))
                {
                    while (dr.Read())
                    {
                        // A DBNull id makes Convert.ToInt32 throw. Rows read before it stay in the
                        // list, and the error goes to the dialog.
                        li = new ListItem(dr[FieldName].ToString(), Convert.ToInt32(dr[TableIdNo]));
                        cmb.Items.Add(li);
                    }
                }
                return cmb;
            }
            catch (Exception exp)
            {
                Err.ErrorDlg(exp, ErrorType.General, "OleDal");
                return cmb;
            }
        }
        public ListBox FillListBox(ListBox LstB, string Storedprocedure, string strConn, string FieldName)
        {
            // FillListBox function fills a listbox with a specified DISPLAYMEMBER. 
            // Multiple ListBoxes can be filled with using this method.
            // note the Procedure signature   Storedprocedure name is a param variable
            try
            {
                Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
                DbCommand cm = db.GetStoredProcCommand(Storedprocedure);
                LstB.Items.Clear();
                ListItem li;
                using (IDataReader dr = db.ExecuteReader(cm))
                {
                    while (dr.Read())
                    {
                        li = new ListItem(dr[FieldName].ToString());
                        LstB.Items.Add(li);
                    }
                }
                return LstB;
            }
            catch (Exception exp)
            {
                Err.ErrorDlg(exp, ErrorType.General, "OleDal");
                return LstB;
            }
        }
        public ListBox FillListBox(ListBox LstB, string Storedprocedure, string strConn, string FieldName, string TableIdNo)
        {
            // FillListBox function fills a listbox with a specified DISPLAYMEMBER. 
            // Multiple ListBoxes can be filled with using this method.
            try
            {
                Database db = DatabaseFactory.CreateDatabase("AccessPhotoAlbum");
                DbCommand cm = db.GetStoredProcCommand(Storedprocedure);
                // Clears before reading, so a failed query leaves only the rows read so far.
                LstB.Items.Clear();
                ListItem li;
                using (IDataReader dr = db.ExecuteReader(cm))
                {
                    while (dr.Read())
                    {
                        li = new ListItem(dr[FieldName].ToString(), Convert.ToInt32(dr[TableIdNo]));
                        LstB.Items.Add(li);
                    }
                }
                return LstB;
            }
            catch (Exception exp)
            {
                Err.ErrorDlg(exp, ErrorType.General, "OleDal");
                return LstB;
            }
        }
    }
}
