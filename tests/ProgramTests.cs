/*
 * Runs the extract program in-process by invoking its assembly's entry point, then checks what it
 * writes. One test builds a binary input and compares the output listing. The other passes a
 * single argument and expects usage text on the console and no output file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

public class ProgramTests
{
    static void Run(params string[] args)
    {
        // The null target suits a static entry point; wrapping args in an object array passes the
        // whole string array as its one parameter.
        Assembly.Load("extract").EntryPoint.Invoke(null, new object[] { args });
    }

    [Fact]
    public void ExtractWritesTheListing()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var inFile = Path.Combine(dir, "in.bin");
        var outFile = Path.Combine(dir, "out.txt");
        using (var writer = new BinaryWriter(File.Create(inFile)))
        {
            // Header, three pointers (two strings), four padding bytes, then the text.
            foreach (uint value in new uint[] { 12, 20, 28, 0, 4, 7, 0xFFFFFFFF })
            {
                writer.Write(value);
            }
            writer.Write(Encoding.Unicode.GetBytes("a\n\u00e9\0hi\0"));
        }

        Run(inFile, outFile);

        // Pointer 4 yields "hi", four UTF-16 characters into the text. Replacing CRLF lets the
        // comparison pass on either newline convention.
        Assert.Equal("Pointer Table Start: 12\nPointer Table End: 20\nText Start: 28\n\n"
            + "0000: a[BR]\u00e9[END]\n0001: hi[END]\n", File.ReadAllText(outFile).Replace("\r\n", "\n"));
    }

    [Fact]
    public void OtherArgumentCountsPrintUsage()
    {
        var outFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "out.txt");
        var console = new StringWriter();
        var previous = Console.Out;
        // The finally block restores the real console even if Run throws, so later tests still
        // write to it.
        Console.SetOut(console);
        try
        {
            Run(outFile);
        }
        finally
        {
            Console.SetOut(previous);
        }

        Assert.Equal("Usage:\nextract.exe IN_FILE OUT_FILE" + Environment.NewLine, console.ToString());
        // A wrong argument count must leave no output file behind.
        Assert.False(File.Exists(outFile));
    }
}
