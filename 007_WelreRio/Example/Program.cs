using System;
using System.IO;
using WelreRio.Sas;

namespace WelreRio.Sas.Example
{
    /// <summary>
    /// Writes a small dataset to the file named on the command line (default: people.sas7bdat in the
    /// temp folder), reads it back and prints its variables and observations.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "people.sas7bdat");

            SasDataSet output = new SasDataSet("people");
            bool told = false;
            output.LicenseHandler = (ex, message) =>
            {
                if (ex != null && !told)
                    Console.WriteLine("licence refused (trial limits apply): " + ex.Message);
                told |= ex != null;
            };
            output.AddVariable("name", SasVariableType.Character, 12);
            output.AddVariable("age", SasVariableType.Numeric);
            output.AddVariable("height", SasVariableType.Numeric);
            output.AddObservation(new object[] { "Ann", 34d, 1.68d });
            output.AddObservation(new object[] { "Bob", 27d, 1.82d });
            output.AddObservation(new object[] { "Cleo", 45d, 1.75d });
            output.Save(file);
            Console.WriteLine("wrote " + file);

            SasDataSet input = new SasDataSet();
            input.Load(file);
            foreach (SasVariable variable in input.Variables)
                Console.Write(variable.Name + "\t");
            Console.WriteLine();
            foreach (Observation observation in input.Observations)
            {
                foreach (Cell cell in observation.Cells)
                    Console.Write(Convert.ToString(cell.Value).Trim() + "\t");
                Console.WriteLine();
            }
        }
    }
}
