/*
 * Runs the operations of OleDal and SQLDal against live databases and checks row counts,
 * identities and read-back values. Each test uses its own RL value, from 101 to 106, and deletes
 * the rows it adds, so tests do not see each other's rows. Parameter values are passed as object
 * arrays matched by position.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MyAccessProvider.Tests
{
    // OleDal and SQLDal against the MariaDB databases of PhotoAlbum.sql; each test works on rows of its own RL.
    public class DalTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets fresh DAL
        /// objects.
        /// </summary>
        private readonly OleDal oleDal = new OleDal();
        private readonly SQLDal sqlDal = new SQLDal();

        [Fact]
        public void CachingTheCommandsFindsEachProcedureWithItsParameters()
        {
            oleDal.AddSqlCommandsToTheCache();
            sqlDal.AddSqlCommandsToTheCache();
        }

        [Fact]
        public void ActionStatementWithQuestionMarks()
        {
            // OleDal statements use unnamed ? placeholders, filled in array order. The delete must
            // hit exactly the one row just inserted.
            Assert.Equal(1, oleDal.ExecuteQueryCommand("INSERT INTO Photos (RL, L1) VALUES (?, ?)", new object[] { 101, 1 }));
            Assert.Equal(1, oleDal.ExecuteQueryCommand("DELETE FROM Photos WHERE RL = ? AND L1 = ?", new object[] { 101, 1 }));
        }

        [Fact]
        public void ActionStatementWithNamedParameters()
        {
            // SQLDal takes named @ placeholders, still filled by position: 102 goes to @RL and 2
            // to @L1.
            Assert.Equal(1, sqlDal.ExecuteQueryCommand("INSERT INTO Photos (RL, L1) VALUES (@RL, @L1)", new object[] { 102, 2 }));
            Assert.Equal(1, sqlDal.ExecuteQueryCommand("DELETE FROM Photos WHERE RL = @RL AND L1 = @L1", new object[] { 102, 2 }));
        }

        [Fact]
        public void ActionProcedures()
        {
            Assert.Equal(1, sqlDal.ExecuteSPCommand("proc_PhotosInsert", new object[] { 0, 103, 1, 2, 3, 4, "Photo", "Proc", "Desc" }));
            DataSet ds = sqlDal.GetDataSet("SELECT ID FROM Photos WHERE RL = 103");
            // The new row's ID is read back by its RL, since ExecuteSPCommand returns only a row
            // count.
            int id = (int)ds.Tables[0].Rows[0]["ID"];
            Assert.Equal(1, sqlDal.ExecuteSPCommand("proc_PhotosUpdate", new object[] { id, 103, 5, 6, 7, 8, "Photo", "Updated", "Desc" }));
            Assert.Equal(1, sqlDal.ExecuteSPCommand("proc_PhotosDelete", new object[] { id }));
        }

        [Fact]
        public void InsertReturnsTheIdentityOfItsRow()
        {
            int id;
            // Here the identity comes straight from the insert, and deleting by it shows that it
            // names the new row.
            Assert.Equal(1, oleDal.InsertGetIdentity("proc_PhotosInsert", CommandType.StoredProcedure,
                new object[] { 104, 1, 2, 3, 4, "Photo", "Identity", "Desc" }, out id));
            Assert.Equal(1, oleDal.ExecuteSPCommand("proc_PhotosDelete", new object[] { id }));
        }

        [Fact]
        public void ReadingRowsWithReadersAndDataSets()
        {
            sqlDal.ExecuteQueryCommand("INSERT INTO Photos (RL, Name) VALUES (@RL, @Name)", new object[] { 105, "Read" });
            using (IDataReader reader = sqlDal.GetReader("SELECT Name FROM Photos WHERE RL = 105"))
            {
                Assert.True(reader.Read());
                Assert.Equal("Read", reader["Name"]);
            }
            using (IDataReader reader = sqlDal.GetReaderWithSp("proc_PhotosSelect"))
            {
                DataTable table = new DataTable();
                table.Load(reader);
                Assert.Contains(table.Select("RL = 105"), row => (string)row["Name"] == "Read");
            }
            // GetDataSet with a null DataSet runs the stored procedure, and exactly one row may
            // have RL 105.
            Assert.Single(sqlDal.GetDataSet(null, "proc_PhotosSelect").Tables[0].Select("RL = 105"));
            sqlDal.ExecuteQueryCommand("DELETE FROM Photos WHERE RL = @RL", new object[] { 105 });
        }

        [Fact]
        public void FillingListsWithAndWithoutIds()
        {
            int id;
            oleDal.InsertGetIdentity("INSERT INTO Photos (RL, Name) VALUES (?, ?)", CommandType.Text, new object[] { 106, "Fill" }, out id);
            ComboBox cmb = oleDal.FillCombo(new ComboBox(), "proc_PhotosSelect", "Name", "ID");
            ListBox lst = oleDal.FillListBox(new ListBox(), "proc_PhotosSelect", "AccessPhotoAlbum", "Name");
            // The row is deleted before the asserts, so a failing assert does not leave it in the
            // table.
            oleDal.ExecuteSPCommand("proc_PhotosDelete", new object[] { id });

            // With an ID field each item carries the row's ID; without one, FillListBox leaves the
            // ID at 0.
            Assert.Contains(cmb.Items.Cast<ListItem>(), li => li.Value == "Fill" && li.ID == id);
            Assert.Contains(lst.Items.Cast<ListItem>(), li => li.Value == "Fill" && li.ID == 0);
        }
    }
}
