/*
 * Defines the error categories that callers pass to the error dialog helper.
 */
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace MyAccessProvider.Classes
{
    public enum ErrorType
    { SQl, General };

}
