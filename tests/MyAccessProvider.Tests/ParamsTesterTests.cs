/*
 * Drives ParamsTester through its internal controls and presses buttons with PerformClick. Each
 * test checks the text a job leaves in lblResult and what the grid and the list show.
 */
using System.Data;
using Xunit;

namespace MyAccessProvider.Tests
{
    // The main window, driven through its controls under Xvfb, against the MariaDB databases.
    public class ParamsTesterTests
    {
        [Fact]
        public void ExecuteAnInsertThenReadItBack()
        {
            using (ParamsTester window = new ParamsTester())
            {
                // PerformClick acts only on a button that can be selected, and that needs the form
                // to be shown.
                window.Show();
                window.cmbDatabase.SelectedIndex = 1;
                window.txtCommand.Text = "INSERT INTO Photos (RL, Name) VALUES (@RL, @Name)";
                // These parse to the int 107 and the string "Window", filling @RL and @Name in
                // that order.
                window.txtParameters.Text = "107, Window";
                window.btnExecute.PerformClick();
                Assert.Equal("Rows affected: 1", window.lblResult.Text);

                // The command type stays Text and the database stays SQLDal, so Read goes through
                // GetReader.
                window.txtCommand.Text = "SELECT Name FROM Photos WHERE RL = 107";
                window.btnRead.PerformClick();
                DataTable shown = (DataTable)window.grdResult.DataSource;
                // Cleanup runs before the asserts, so a failing assert still removes row 107.
                new SQLDal().ExecuteQueryCommand("DELETE FROM Photos WHERE RL = @RL", new object[] { 107 });
                Assert.Equal("Rows read: 1", window.lblResult.Text);
                Assert.Equal("Window", shown.Rows[0]["Name"]);
            }
        }

        [Fact]
        public void DataSetAndFillRunOnlyWithTheDalThatHasThem()
        {
            using (ParamsTester window = new ParamsTester())
            {
                window.Show();
                // Setting SelectedItem works because the combo holds boxed CommandType values
                // equal to this one.
                window.cmbCommandType.SelectedItem = CommandType.StoredProcedure;
                window.txtCommand.Text = "proc_PhotosSelect";
                window.txtField.Text = "Name";
                window.btnDataSet.PerformClick();
                Assert.Equal("DataSet reads PhotoAlbum through SQLDal only", window.lblResult.Text);
                // The refusal returns before any binding, so the grid has never had a DataSource.
                Assert.Null(window.grdResult.DataSource);

                window.cmbDatabase.SelectedIndex = 1;
                window.btnFill.PerformClick();
                Assert.Equal("Fill reads AccessPhotoAlbum through OleDal only", window.lblResult.Text);
                Assert.Empty(window.lstFill.Items);
            }
        }
    }
}
