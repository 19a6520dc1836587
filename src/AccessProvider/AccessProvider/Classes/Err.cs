/*
 * Builds a multi-line report from an exception (caller name, message, source, exception type and a
 * trimmed stack trace), shows it in an Abort/Retry/Ignore message box and returns the report text.
 * Abort exits the application, while Retry and Ignore both just return, so any retry is up to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MyAccessProvider.Classes
{
    public   class Err
    {
        public static string ErrorDlg(Exception exp, ErrorType type, string FormName)
        {
            string strCaption;
            // Any type other than General gets the SQL caption.
            if (type == ErrorType.General)
            {
                strCaption = "         General Exeception Application Error Within :    ";
            }
            else
            {
                strCaption = "         SQl Exeception Application Error Within     :    ";
            }
            string strStackTrace1 = exp.StackTrace;
            string strProductname = Application.ProductName; //project name
            // Everything before the last occurrence of the product name is cut from the stack
            // trace; if the name is absent, LastIndexOf gives -1 and Math.Max turns it into 0, so
            // nothing is removed.
            Int32 intPosition = strStackTrace1.LastIndexOf(strProductname);
            string strStackTrace = strStackTrace1.Remove(0, Math.Max(intPosition, 0));

            string strMessage = Environment.NewLine + "  Called From  :  " +
            FormName + Environment.NewLine + Environment.NewLine +
            Environment.NewLine + "  Message       :  " +
            exp.Message + Environment.NewLine + Environment.NewLine +
            "  Source          :  " + exp.Source + Environment.NewLine +
            Environment.NewLine + "  Error Type    :  " +
            exp.GetType().ToString() + Environment.NewLine +
            Environment.NewLine + Environment.NewLine +
            "  Stack Trace  :  " +
            strStackTrace + Environment.NewLine + Environment.NewLine + Environment.NewLine;
            switch (MessageBox.Show(strMessage, strCaption,
            MessageBoxButtons.AbortRetryIgnore,
            MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1))
            {
                case DialogResult.Abort:
                    Application.Exit();
                    break;
                case DialogResult.Retry:
                    break;
                case DialogResult.Ignore:
                    // do nothing
                    break;
            }
            return strMessage;
        }
    }
}
