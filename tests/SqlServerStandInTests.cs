using System;
using System.Data;
using System.Linq;
using Xunit;

namespace RentaZa.Tests
{
    /// <summary>
    /// The SQL Server stand-in's rules that DataBase's calls rest on, on the run's database.
    /// </summary>
    public class SqlServerStandInTests
    {
        [Fact]
        public void TSqlBatchesRunWithVariablesAndBranches()
        {
            const string batch = @"
                DECLARE @count INT = 0, @name NVARCHAR(100);
                SELECT @count = COUNT(*), @name = MAX([Username]) FROM Users WHERE Id = @id
                IF @count = 1
                BEGIN
                    SET @name = N'user ' + @name;
                    SELECT TOP 1 @count AS Found, @name AS Name
                END
                ELSE
                    SELECT TOP 1 @count AS Found, N'none' AS Name";
            Assert.Equal(new object[] { 1, "user admin" }, TestDatabase.Query(batch, "@id", 1).Rows[0].ItemArray);
            Assert.Equal(new object[] { 0, "none" }, TestDatabase.Query(batch, "id", -1).Rows[0].ItemArray);
        }

        [Fact]
        public void ProceduresTakeParametersWithOrWithoutAtAndWriteOutputsBack()
        {
            TestDatabase.Query(@"CREATE PROCEDURE StandIn_Twice @Value INT, @Twice INT OUTPUT, @Label NVARCHAR(20) = N'twice'
                AS
                BEGIN
                    SET @Twice = @Value * 2;
                    SELECT @Label AS Label;
                END");
            object command = TestDatabase.Command("StandIn_Twice", "Value", 21);
            TestDatabase.Set(command, "CommandType", CommandType.StoredProcedure);
            object twice = TestDatabase.Invoke(TestDatabase.Invoke(command, "Parameters"), "AddWithValue", "@twice", 0);
            TestDatabase.Set(twice, "Direction", ParameterDirection.InputOutput);
            Assert.Equal("twice", TestDatabase.Invoke(command, "ExecuteScalar"));
            Assert.Equal(42, TestDatabase.Invoke(twice, "Value"));

            // A null value is not supplied, as with SQL Server.
            object missing = TestDatabase.Command("StandIn_Twice", "@Value", null);
            TestDatabase.Set(missing, "CommandType", CommandType.StoredProcedure);
            Assert.Contains("'@Value'", Assert.ThrowsAny<Exception>(() => TestDatabase.Invoke(missing, "ExecuteNonQuery")).Message);
        }

        [Fact]
        public void ValuesComeBackInTheDeclaredTypesAndErrorsNameWhatFailed()
        {
            DataRow admin = TestDatabase.Query("SELECT Id, Live, Username, COUNT(*) AS Users FROM Users WHERE Id = 1").Rows[0];
            Assert.Equal(new[] { typeof(int), typeof(bool), typeof(string), typeof(int) }, admin.ItemArray.Select(v => v.GetType()));
            var time = new DateTime(2024, 5, 6, 7, 8, 9, 250);
            DataRow inserted = TestDatabase.Query("INSERT INTO IncidentEvents ([Time]) OUTPUT INSERTED.ID, INSERTED.[Time] VALUES (@time)", "@time", time).Rows[0];
            Assert.IsType<int>(inserted[0]);
            Assert.Equal(time, inserted[1]);

            Assert.Contains("NoSuchTable", Assert.ThrowsAny<Exception>(() => TestDatabase.Query("SELECT * FROM NoSuchTable")).Message);
            Assert.Contains("@undeclared", Assert.ThrowsAny<Exception>(() => TestDatabase.Query("SELECT @undeclared")).Message);
            object call = TestDatabase.Command("NoSuchProcedure");
            TestDatabase.Set(call, "CommandType", CommandType.StoredProcedure);
            Assert.Contains("'NoSuchProcedure'", Assert.ThrowsAny<Exception>(() => TestDatabase.Invoke(call, "ExecuteNonQuery")).Message);
        }
    }
}
