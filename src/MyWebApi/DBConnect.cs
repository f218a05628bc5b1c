/*
 * Wraps one SqlConnection per instance and runs either SQL text or prepared SqlCommand objects
 * against it. Read helpers fill a new DataSet through a SqlDataAdapter and also keep that DataSet
 * and adapter in fields, so GetRows, GetField and CommitDataSet act on whatever the latest read
 * loaded; before any read, those fields are null. Write helpers open the connection, execute and
 * close it, and turn exceptions into -1. ExecuteScalarFunction closes the connection but lets the
 * exception propagate.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
namespace MyWebAPI {
    public class DBConnect
    {
        /// <summary>
        /// Every helper opens and closes this one connection, so it is closed between calls.
        /// </summary>
        SqlConnection myConnectionSql;
        SqlCommand objCmd;
        SqlDataReader objDataReader;
        /// <summary>
        /// Holds the DataSet from the most recent read, which GetRows and GetField depend on.
        /// </summary>
        DataSet ds;
        SqlDataAdapter da;//the adapter that filled ds, so CommitDataSet can write it back.

        string SqlConnectString = ("server=127.0.0.1,5555;Database=HomesDatabase;User id=<db-user>;Password=<db-password>");
        public DBConnect()
        {
            myConnectionSql = new SqlConnection(SqlConnectString);
        }
        public DataSet GetDataSet(String SqlSelect)
        {
            // Fill opens the connection if it is closed and closes it afterwards, so no explicit
            // Open is needed.
            SqlDataAdapter theDataAdapter= new SqlDataAdapter(SqlSelect, myConnectionSql);
            DataSet theDataSet=new DataSet();
            theDataAdapter.Fill(theDataSet);
            ds = theDataSet;
            da = theDataAdapter;

            return theDataSet;
        }
        public DataSet GetDataSet(String SqlSelect, out int theRecordCount)
        {

            SqlDataAdapter theDataAdapter = new SqlDataAdapter(SqlSelect, myConnectionSql);
            DataSet theDataSet = new DataSet();
            theDataAdapter.Fill(theDataSet);
            ds = theDataSet;
            da = theDataAdapter;
            // Only the first table's rows are counted; a query returning 3 rows reports 3.
            theRecordCount = ds.Tables[0].Rows.Count;
            return theDataSet;
        }
        public DataSet GetDataSet(String SqlSelect, out int theRecordCount, out string theErrorMessage)
        {
            try
            {
                SqlDataAdapter theDataAdapter = new SqlDataAdapter(SqlSelect, myConnectionSql);
                DataSet theDataSet = new DataSet();
                theDataAdapter.Fill(theDataSet);
                ds = theDataSet;
                da = theDataAdapter;
                theRecordCount = ds.Tables[0].Rows.Count;
                theErrorMessage = "";
                return theDataSet;
            }
            catch (Exception e)
            {
                // On failure the count is 0, the message comes from the exception, and the DataSet
                // is null, so callers must check before using Tables.
                theRecordCount = 0;
                theErrorMessage = e.Message;
                return null;
            }

        }
        public int DoUpdate(string SqlManipulate)
        {
            // The objCmd field is replaced on every call.
            objCmd = new SqlCommand(SqlManipulate, myConnectionSql);

            try
            {
                myConnectionSql.Open();
                // For INSERT, UPDATE and DELETE, ExecuteNonQuery returns the number of rows
                // affected.
                int RowsReturned = objCmd.ExecuteNonQuery();
                myConnectionSql.Close();
                return RowsReturned;
            }
            catch (Exception)
            {
                // Closing a connection that never opened does nothing, so the exception is dropped
                // and only -1 reaches the caller.
                myConnectionSql.Close();
                return -1;
            }
        }
        public int DoUpdateUsingCmdObj(SqlCommand theCommandObject)
        {

            try
            {

                // This instance's connection is attached first, replacing any the command already
                // had.
                theCommandObject.Connection = myConnectionSql;
                theCommandObject.Connection.Open();
                int RowsReturned = theCommandObject.ExecuteNonQuery();
                theCommandObject.Connection.Close();
                return RowsReturned;
            }
            catch (Exception)
            {
                // The connection was assigned before Open, so it is set here even when Open itself
                // failed.
                theCommandObject.Connection.Close();
                return -1;
            }

        }
        public DataSet GetDataSetUsingCmdObj(SqlCommand theCommand)
        {
            theCommand.Connection = myConnectionSql;
            SqlDataAdapter theDataAdapter = new SqlDataAdapter(theCommand);
            DataSet theDataSet = new DataSet();
            theDataAdapter.Fill(theDataSet);
            ds = theDataSet;//assign class DataSet ds to local DataSet so GetRows and GetField work.
            da = theDataAdapter;
            return theDataSet;
        }
        /// <summary>
        /// Works on the DataSet passed in, not on the stored one; an index past the last row
        /// throws.
        /// </summary>
        public DataRow GetRow(DataSet theDataSet, int theRow)
        {
            DataTable theTable = theDataSet.Tables[0];
            DataRow theDataRow = theTable.Rows[theRow];
            return theDataRow;
        }
        public System.Array GetRows(string theCondition)
        {
            DataRow[] theRows;
            DataTable theTable = ds.Tables[0];
            // The condition uses DataTable filter syntax, e.g. "Price < 300000", and no match
            // gives an empty array.
            theRows = theTable.Select(theCondition);
            return theRows;
        }
        public Object GetField(string theFieldName, int theRow)
        {
            DataTable theTable = ds.Tables[0];
            // theRow is zero-based within the first table of the latest read.
            DataRow theDataRow = theTable.Rows[theRow];
            return theDataRow[theFieldName];
        }


        public void CommitDataSet(DataSet theDataSet)
        { // Note: MSDN says that this process does not completely work in all cases.
            SqlDataAdapter theDataAdapter = da;
            // The builder derives INSERT, UPDATE and DELETE commands from the stored adapter's
            // SELECT, which needs a primary key to write back updated or deleted rows.
            SqlCommandBuilder theCommandBuilder = new SqlCommandBuilder(theDataAdapter);
            theDataAdapter.Update(theDataSet);
        }
        public object ExecuteScalarFunction(SqlCommand theCommand)
        {
            theCommand.Connection = myConnectionSql;
            object returnValue;
            // Open sits before the try, so a failed Open throws without reaching the finally.
            myConnectionSql.Open();
            try
            {
                // Returns the first column of the first row, or null when the result has no rows.
                returnValue = theCommand.ExecuteScalar();
            }
            finally
            {
                myConnectionSql.Close();
            }
            return returnValue;
        }
        public SqlConnection GetConnection()
        {
            return myConnectionSql;
        }
        public void CloseConnection()
        {
            try
            {
                // Any error from Close is swallowed, so this call never throws.
                myConnectionSql.Close();
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// A finalizer runs only when the garbage collector reclaims the instance, so it can't be
        /// relied on to close the connection promptly.
        /// </summary>
        ~DBConnect()
        {
            try { 
                //Note Destructors can run some time after user/program ends. User could connect again.
                myConnectionSql.Close();
            }
            catch (Exception ) {
                //Ignore any error here. It is just way of making sure that connection is closed in 
                //every possibility.
            }
        }

    }
}
