/*
 * Runs the example's Main on a small temporary data file and compares what it prints with the
 * expected buckets. Console.Out is swapped for a StringWriter and put back in the finally block.
 */
using System;
using System.IO;
using ActTimeLine.Example;
using Xunit;

namespace ActTimeLine.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void PrintsTheBucketsOfTheContactNamedFromTheDataFile()
        {
            var file = Path.GetTempFileName();
            File.WriteAllLines(file, new[]
            {
                "# Ann's records", "contact|Ann|Lee", "",
                "note|2026-01-15|Ann Lee",
                "activity|2026-01-02|2026-02-02 09:30|0|Call back|Ann Lee",
                "opportunity|Deal|Open|2026-01-20||Ann Lee",
            });
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, Program.Main(new[] { file, "Ann Lee", "2026-01-01", "2026-02-28", "Month", "Notes,Activities" }));
                // Four arguments give exit code 2. The usage line goes to Console.Error, so this
                // call adds nothing to the captured output.
                Assert.Equal(2, Program.Main(new[] { file, "Ann Lee", "2026-01-01", "2026-02-28" }));
            }
            finally
            {
                Console.SetOut(console);
            }

            // Month keys are the first of each month. The activity is listed under its occur date
            // in February. The opportunity is absent because only Notes and Activities were asked
            // for. Carriage returns are stripped so the comparison holds for either line ending.
            var expected = "2026-01-01\n  2026-01-15  Notes  Note  Ann Lee\n2026-02-01\n  2026-02-02  Activities  Call  Call back - Ann Lee\n";
            Assert.Equal(expected, output.ToString().Replace("\r", ""));
        }
    }
}
