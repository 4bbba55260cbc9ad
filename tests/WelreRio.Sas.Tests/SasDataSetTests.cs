using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using WelreRio.Sas;
using Xunit;

namespace WelreRio.Sas.Tests
{
    public class SasDataSetTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "sas-tests-" + Guid.NewGuid().ToString("N"));

        public SasDataSetTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // Writes people.sas7bdat (name, age, height; three observations) into the test folder.
        private string WritePeople()
        {
            string file = Path.Combine(_folder, "people.sas7bdat");
            SasDataSet output = new SasDataSet("people");
            output.AddVariable("name", SasVariableType.Character, 12);
            output.AddVariable("age", SasVariableType.Numeric);
            output.AddVariable("height", SasVariableType.Numeric);
            output.AddObservation(new object[] { "Ann", 34d, 1.68d });
            output.AddObservation(new object[] { "Bob", 27d, 1.82d });
            output.AddObservation(new object[] { "Cleo", 45d, 1.75d });
            output.Save(file);
            return file;
        }

        [Fact]
        public void SavedDataSetLoadsBackWithItsVariablesAndObservations()
        {
            SasDataSet input = new SasDataSet();
            input.Load(WritePeople());

            Assert.Equal(new[] { "name", "age", "height" }, input.Variables.ConvertAll(v => v.Name));
            Assert.Equal(new[] { SasVariableType.Character, SasVariableType.Numeric, SasVariableType.Numeric }, input.Variables.ConvertAll(v => v.VariableType).ToArray());
            Assert.Equal(3, input.Observations.Count);
            Assert.Equal("Bob", ((string)input.Observations[1]["name"].Value).Trim());
            Assert.Equal(27d, input.Observations[1]["age"].Value);
            Assert.Equal(1.75d, input.Observations[2]["height"].Value);
        }

        [Fact]
        public void IntegerTextThatDoesNotParseGivesTheDefault()
        {
            var getInt = typeof(SasDataSet).Assembly.GetType("App.Formats.ValueConverter").GetMethod("GetIntValue", new[] { typeof(object), typeof(int) });
            Assert.Equal(8, getInt.Invoke(null, new object[] { "eight", 8 }));
        }

        [Fact]
        public void SavedDataSetKeepsItsName()
        {
            SasDataSet input = new SasDataSet();
            input.Load(WritePeople());
            Assert.Equal("people", input.DataSetName);
        }

        [Fact]
        public void ShortNumericVariableLoadsBack()
        {
            string file = Path.Combine(_folder, "short.sas7bdat");
            SasDataSet output = new SasDataSet("short");
            output.AddVariable("n", "n", 4, SasVariableType.Numeric);
            output.AddVariable("name", SasVariableType.Character, 8);
            output.AddObservation(new object[] { 2d, "Ann" });
            output.AddObservation(new object[] { 3.5d, "Bob" });
            output.Save(file);
            SasDataSet input = new SasDataSet();
            input.Load(file);
            Assert.Equal(3.5d, input.Observations[1]["n"].Value);
            Assert.Equal("Bob", ((string)input.Observations[1]["name"].Value).Trim());
        }

        // A text longer than its variable is cut to the variable's length, so the fields after it keep their place,
        // whether the data set is saved or written observation by observation.
        [Fact]
        public void TextLongerThanItsVariableIsCutToItsLength()
        {
            SasDataSet output = new SasDataSet("long");
            output.AddVariable("name", SasVariableType.Character, 4);
            output.AddVariable("code", SasVariableType.Character, 2);
            output.AddObservation(new object[] { "Alexander", "AX" });
            output.AddObservation(new object[] { "Bob", "BB" });
            output.Save(Path.Combine(_folder, "saved.sas7bdat"));
            output.BeginWrite(File.Create(Path.Combine(_folder, "written.sas7bdat")));
            foreach (Observation observation in output.Observations)
                output.Write(observation);
            output.EndWrite();

            foreach (string file in new[] { "saved.sas7bdat", "written.sas7bdat" })
            {
                SasDataSet input = new SasDataSet();
                input.Load(Path.Combine(_folder, file));
                Assert.Equal(new[] { "Alex AX", "Bob BB" }, input.Observations.ConvertAll(o => ((string)o["name"].Value).Trim() + " " + ((string)o["code"].Value).Trim()));
            }
        }

        [Fact]
        public void QueryThroughConnectionReadsTheSelectedVariables()
        {
            WritePeople();
            List<string> rows = new List<string>();
            using (SasConnection connection = new SasConnection(_folder))
            {
                connection.Open();
                SasCommand command = connection.CreateCommand();
                command.CommandText = "select name, height from people";
                using (SasDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                {
                    Assert.Equal(2, reader.FieldCount);
                    Assert.Equal("height", reader.GetName(1));
                    while (reader.Read())
                        rows.Add(((string)((Cell)reader.GetValue(0)).Value).Trim() + " " + ((Cell)reader.GetValue(1)).Value);
                }
            }
            Assert.Equal(new[] { "Ann 1.68", "Bob 1.82", "Cleo 1.75" }, rows);
        }

        // The where clause's case labels are the first commit's hidden strings, which stay hidden: a plain
        // ">" matches none of them, so the clause selects nothing out and every observation is read.
        [Fact]
        public void WhereClauseStopsAtItsHiddenOperators()
        {
            WritePeople();
            List<string> names = new List<string>();
            using (SasConnection connection = new SasConnection(_folder))
            {
                connection.Open();
                SasCommand command = connection.CreateCommand();
                command.CommandText = "select name from people where age > 30";
                using (SasDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                    while (reader.Read())
                        names.Add(((string)((Cell)reader.GetValue(0)).Value).Trim());
            }
            Assert.Equal(new[] { "Ann", "Bob", "Cleo" }, names);
        }

        [Fact]
        public void WithoutLicenceTheCheckRefusesAndTheTrialLimitHolds()
        {
            Exception refusal = null;
            SasDataSet dataSet = new SasDataSet();
            dataSet.LicenseHandler = (ex, message) => refusal = refusal ?? ex;
            dataSet.AddVariable("n");
            for (int i = 0; i < 1001; i++)
                dataSet.AddObservation(new object[] { (double)i });

            Assert.NotNull(refusal);
            Assert.False(dataSet._IsLicensed());
            Assert.Equal(1000, dataSet.Observations.Count);
        }
    }
}
