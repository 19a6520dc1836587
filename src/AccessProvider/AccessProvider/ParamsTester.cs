/*
 * Builds a single form whose inputs choose a database, a command, its type and comma-separated
 * values, and whose buttons each run one job on either the OleDal or the SQLDal instance. Every
 * button is made by AddButton, which shows the job's returned string in lblResult and passes
 * exceptions to Err.ErrorDlg. Read and GetDataSet replace dsResult and bind its first table to the
 * grid. Save writes that same table back, so one of them has to run first. Fill loads cmbFill and
 * lstFill, and ShowListItem reports what is selected in them.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MyAccessProvider.Classes;

namespace MyAccessProvider
{
    /// <summary>
    /// ParamsTester: the main window, which runs each job of OleDal and SQLDal on the parameters typed in.
    /// </summary>
    public class ParamsTester : Form
    {
        /// <summary>
        /// Internal, not private: the tests set these controls and read lblResult and grdResult
        /// through them.
        /// </summary>
        internal ComboBox cmbDatabase = new ComboBox();
        internal TextBox txtCommand = new TextBox();
        internal ComboBox cmbCommandType = new ComboBox();
        internal TextBox txtParameters = new TextBox();
        internal TextBox txtField = new TextBox();
        internal TextBox txtIdField = new TextBox();
        internal Label lblResult = new Label();
        internal DataGridView grdResult = new DataGridView();
        internal ComboBox cmbFill = new ComboBox();
        internal ListBox lstFill = new ListBox();
        /// <summary>
        /// Holds the last result of Read or GetDataSet. It starts with no tables, so Save before
        /// either has run fails on Tables[0], and that failure is reported through the button's
        /// handler.
        /// </summary>
        private DataSet dsResult = new DataSet();
        internal Button btnExecute, btnRead, btnDataSet, btnFill;

        /// <summary>
        /// One instance of each is created with the form and reused by every button.
        /// </summary>
        private OleDal oleDal = new OleDal();
        private SQLDal sqlDal = new SQLDal();

        public ParamsTester()
        {
            Text = "ParamsTester";
            Width = 1000;
            Height = 650;
            cmbDatabase.DropDownStyle = ComboBoxStyle.DropDownList;
            // The order of these two items matters: IsOleDal treats index 0 as the OleDal
            // database.
            cmbDatabase.Items.AddRange(new object[] { "AccessPhotoAlbum (OleDal)", "PhotoAlbum (SQLDal)" });
            cmbDatabase.SelectedIndex = 0;
            cmbDatabase.Width = 180;
            cmbCommandType.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are boxed CommandType values, not strings, so Ctype can cast SelectedItem
            // straight back.
            cmbCommandType.Items.AddRange(new object[] { CommandType.Text, CommandType.StoredProcedure });
            cmbCommandType.SelectedIndex = 0;
            txtCommand.Width = 400;
            txtParameters.Width = 250;

            FlowLayoutPanel inputs = new FlowLayoutPanel();
            inputs.Dock = DockStyle.Top;
            inputs.AutoSize = true;
            AddInput(inputs, "Database", cmbDatabase);
            AddInput(inputs, "Command", txtCommand);
            AddInput(inputs, "Command type", cmbCommandType);
            AddInput(inputs, "Parameters", txtParameters);
            AddInput(inputs, "Field", txtField);
            AddInput(inputs, "ID field", txtIdField);
            // A flow break after the last input starts the buttons on a new row of the panel.
            inputs.SetFlowBreak(txtIdField, true);
            AddButton(inputs, "Cache", Cache);
            // Only the four buttons the tests press are kept in fields.
            btnExecute = AddButton(inputs, "Execute", Execute);
            AddButton(inputs, "Insert", Insert);
            AddButton(inputs, "Insert + identity", InsertIdentity);
            btnRead = AddButton(inputs, "Read", Read);
            btnDataSet = AddButton(inputs, "DataSet", GetDataSet);
            btnFill = AddButton(inputs, "Fill", Fill);
            AddButton(inputs, "Save", Save);

            Panel fillPanel = new Panel();
            fillPanel.Dock = DockStyle.Right;
            fillPanel.Width = 250;
            cmbFill.Dock = DockStyle.Top;
            cmbFill.DropDownStyle = ComboBoxStyle.DropDownList;
            lstFill.Dock = DockStyle.Fill;
            // Docked controls lay out from the end of the collection. cmbFill therefore takes the
            // top first, and lstFill fills what is left.
            fillPanel.Controls.AddRange(new Control[] { lstFill, cmbFill });
            cmbFill.SelectedIndexChanged += ShowListItem;
            lstFill.SelectedIndexChanged += ShowListItem;

            lblResult.Dock = DockStyle.Bottom;
            lblResult.AutoSize = false;
            lblResult.Height = 30;
            grdResult.Dock = DockStyle.Fill;
            // The same rule applies here. inputs docks at the top first, then lblResult at the
            // bottom and fillPanel at the right. grdResult, first in the list, fills the remaining
            // space.
            Controls.AddRange(new Control[] { grdResult, fillPanel, lblResult, inputs });
        }

        private void AddInput(FlowLayoutPanel inputs, string caption, Control input)
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            inputs.Controls.Add(label);
            inputs.Controls.Add(input);
        }

        private Button AddButton(FlowLayoutPanel inputs, string caption, Func<string> job)
        {
            Button button = new Button();
            button.Text = caption;
            button.AutoSize = true;
            // Wrapping each job here keeps a thrown exception from escaping the click event.
            // lblResult then keeps its previous text.
            button.Click += delegate
            {
                try
                {
                    lblResult.Text = job();
                }
                catch (Exception exp)
                {
                    Err.ErrorDlg(exp, ErrorType.General, "ParamsTester");
                }
            };
            inputs.Controls.Add(button);
            return button;
        }

        private bool IsOleDal
        {
            get { return cmbDatabase.SelectedIndex == 0; }
        }

        private CommandType Ctype
        {
            get { return (CommandType)cmbCommandType.SelectedItem; }
        }

        // comma-separated values: an integer goes as int, any other as string
        private object[] ObjParameters()
        {
            // Blank or whitespace-only text gives no parameters at all, rather than a single empty
            // string.
            if (txtParameters.Text.Trim().Length == 0)
            {
                return new object[0];
            }
            // Example: "107, Window, 3.5, " splits into four pieces. They give 107 as an int, then
            // the strings "Window", "3.5" and "", because an empty piece stays an empty string.
            string[] values = txtParameters.Text.Split(',');
            object[] objParameters = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                int number;
                string value = values[i].Trim();
                // int.TryParse follows the current culture and accepts a leading sign, so "-3"
                // becomes an int. Values outside the int range stay strings.
                objParameters[i] = int.TryParse(value, out number) ? (object)number : value;
            }
            return objParameters;
        }

        private string Cache()
        {
            if (IsOleDal)
                oleDal.AddSqlCommandsToTheCache();
            else
                sqlDal.AddSqlCommandsToTheCache();
            return "Commands added to the cache";
        }

        private string Execute()
        {
            int rows;
            // Only the chosen branch runs, so the parameters are parsed once per click.
            if (Ctype == CommandType.Text)
                rows = IsOleDal ? oleDal.ExecuteQueryCommand(txtCommand.Text, ObjParameters()) : sqlDal.ExecuteQueryCommand(txtCommand.Text, ObjParameters());
            else
                rows = IsOleDal ? oleDal.ExecuteSPCommand(txtCommand.Text, ObjParameters()) : sqlDal.ExecuteSPCommand(txtCommand.Text, ObjParameters());
            return "Rows affected: " + rows;
        }

        private string Insert()
        {
            // This overload returns only the row count. InsertIdentity uses the one that also has
            // an out identity.
            int rows = IsOleDal ? oleDal.InsertGetIdentity(txtCommand.Text, Ctype, ObjParameters())
                                : sqlDal.InsertGetIdentity(txtCommand.Text, Ctype, ObjParameters());
            return "Rows affected: " + rows;
        }

        private string InsertIdentity()
        {
            int identity;
            int rows = IsOleDal ? oleDal.InsertGetIdentity(txtCommand.Text, Ctype, ObjParameters(), out identity)
                                : sqlDal.InsertGetIdentity(txtCommand.Text, Ctype, ObjParameters(), out identity);
            return "Rows affected: " + rows + ", identity: " + identity;
        }

        private string Read()
        {
            // The table is named Photos, and Save later passes that name on as the table to
            // update.
            DataTable table = new DataTable("Photos");
            IDataReader reader;
            if (IsOleDal)
                reader = oleDal.GetReaderWithSp(txtCommand.Text);
            else
                reader = Ctype == CommandType.Text ? sqlDal.GetReader(txtCommand.Text) : sqlDal.GetReaderWithSp(txtCommand.Text);
            // The reader is disposed as soon as Load has read its rows.
            using (reader)
            {
                table.Load(reader);
            }
            // A fresh DataSet replaces the old one, so the grid and Save see only this table.
            dsResult = new DataSet();
            dsResult.Tables.Add(table);
            return ShowResult();
        }

        private string GetDataSet()
        {
            // The OleDal path returns a message without touching dsResult or the grid.
            if (IsOleDal)
                return "DataSet reads PhotoAlbum through SQLDal only";
            dsResult = Ctype == CommandType.Text ? sqlDal.GetDataSet(txtCommand.Text) : sqlDal.GetDataSet(dsResult, txtCommand.Text);
            return ShowResult();
        }

        private string ShowResult()
        {
            // Only the first table is bound; a result with no tables throws here.
            grdResult.DataSource = dsResult.Tables[0];
            return "Rows read: " + dsResult.Tables[0].Rows.Count;
        }

        private string Fill()
        {
            if (!IsOleDal)
                return "Fill reads AccessPhotoAlbum through OleDal only";
            // An empty ID field selects the overloads without an ID column. The tests expect every
            // item's ID to be 0 when FillListBox gets no ID field.
            if (txtIdField.Text.Length == 0)
            {
                oleDal.FillCombo(cmbFill, txtCommand.Text, txtField.Text);
                oleDal.FillListBox(lstFill, txtCommand.Text, "AccessPhotoAlbum", txtField.Text);
            }
            else
            {
                oleDal.FillCombo(cmbFill, txtCommand.Text, txtField.Text, txtIdField.Text);
                oleDal.FillListBox(lstFill, txtCommand.Text, "AccessPhotoAlbum", txtField.Text, txtIdField.Text);
            }
            // The count comes from cmbFill only, though lstFill is filled from the same command.
            return "Items filled: " + cmbFill.Items.Count;
        }

        private string Save()
        {
            DataTable table = dsResult.Tables[0];
            // Column names are collected in the table's own column order, and they are passed to
            // the update call in that order.
            string[] cols = new string[table.Columns.Count];
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i] = table.Columns[i].ColumnName;
            }
            // The three procedure names are fixed, whatever command produced the table.
            int rows = IsOleDal
                ? oleDal.UpdateOleDataSet(dsResult, table.TableName, "proc_PhotosInsert", "proc_PhotosUpdate", "proc_PhotosDelete", cols)
                : sqlDal.UpdateSqlServerDataSet(dsResult, table.TableName, "proc_PhotosInsert", "proc_PhotosUpdate", "proc_PhotosDelete", cols);
            return "Rows saved: " + rows;
        }

        private void ShowListItem(object sender, EventArgs e)
        {
            // One handler serves both controls, and sender decides which selection is read. Items
            // must be ListItem for the cast to work. SelectedItem is null when nothing is
            // selected, and the check below skips that case.
            ListItem li = (ListItem)(sender == cmbFill ? cmbFill.SelectedItem : lstFill.SelectedItem);
            if (li != null)
            {
                lblResult.Text = "ID: " + li.ID + ", Value: " + li.Value;
            }
        }
    }
}
