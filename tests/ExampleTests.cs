/*
 * Runs the example program's Main on a chart text file and checks its exit code and printed lines.
 * Run captures both console streams so that the tests can read the output and errors as strings.
 */
using System;
using System.IO;
using Xunit;

public class ExampleTests
{
    static int Run(string path, out string output, out string errors)
    {
        // The old writers are put back in finally, so a throwing Main still leaves the console as
        // it was for later tests.
        TextWriter oldOut = Console.Out, oldError = Console.Error;
        var outWriter = new StringWriter();
        var errorWriter = new StringWriter();
        Console.SetOut(outWriter);
        Console.SetError(errorWriter);
        try
        {
            return Example.Program.Main(new[] { path });
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetError(oldError);
            output = outWriter.ToString();
            errors = errorWriter.ToString();
        }
    }

    [Fact]
    public void LaysOutTheExampleChartAndPrintsIt()
    {
        // Walks four folders up from the test binary to reach the example chart.
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "example", "chart.txt");
        string output, errors;

        Assert.Equal(0, Run(path, out output, out errors));

        string[] lines = output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("end 1 Anna 10 10", lines[0]);          // the largest component at the origin
        Assert.Contains("end 6 Eve 10 180", lines);          // the singleton below the primaries
        Assert.Contains("end 7 Line 500 10", lines);         // the avoided shadow stays
        Assert.Contains("link 15 9 4 270,10 260,10", lines); // corners moved with their component
        Assert.Equal("avoided: 7 8", lines[lines.Length - 1]);
    }

    [Fact]
    public void StopsOnABadLineOrAMissingFile()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "# a comment\nend 1 Person Anna 0 0 0 0 10 10\nlink 2 1 9\n");
        string output, errors;
        try
        {
            Assert.Equal(1, Run(path, out output, out errors));
            Assert.Contains("line 3: no end 9", errors);
            // A path with ".none" appended is expected not to exist, and the error must name it.
            Assert.Equal(1, Run(path + ".none", out output, out errors));
            Assert.Contains(".none", errors);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
