/*
 * Dumps a binary text container to a numbered listing. It reads a 12-byte header of three 32-bit
 * values, collects the 32-bit pointers that follow, skips to the text start, then reads UTF-16
 * fragments sized by the gaps between consecutive pointers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace _7th_Dragon_III_Text_Extractor
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Usage:\nextract.exe IN_FILE OUT_FILE");
                return;
            }
            var inFile = args[0];
            var outFile = args[1];
            var textFragments = new List<string>();
            var pointers = new List<uint>();
            using var reader = new BinaryReader(File.Open(inFile, FileMode.Open), Encoding.Unicode);
            uint position = 0;
            uint pointerTableBase = reader.ReadUInt32();
            uint pointerTableEnd = reader.ReadUInt32();
            uint textBase = reader.ReadUInt32();
            position += 12;
            using (var output = new StreamWriter(outFile))
            {
                output.WriteLine("Pointer Table Start: " + pointerTableBase);
                output.WriteLine("Pointer Table End: " + pointerTableEnd);
                output.WriteLine("Text Start: " + textBase);

                // Reads every 32-bit word from offset 12 through the one starting at
                // pointerTableEnd.
                while (position <= pointerTableEnd)
                {
                    pointers.Add(reader.ReadUInt32());
                    position += 4;
                }

                // When pointerTableEnd is 4-aligned, the stream now sits 4 bytes past it, so this
                // skip lands exactly on textBase.
                reader.ReadBytes((int)((textBase - pointerTableEnd) - 4));

                var fragmentLengths = new List<uint>();
                // Differences are used as character counts: pointers 0, 5, 12 give fragments of 5
                // and 7, and the last pointer yields none.
                for (int i = 0; i < pointers.Count - 1; ++i)
                {
                    fragmentLengths.Add(pointers[i + 1] - pointers[i]);
                }

                output.WriteLine("");

                foreach (var length in fragmentLengths)
                {
                    textFragments.Add(new string(reader.ReadChars((int)length)));
                }

                for (int i = 0; i < textFragments.Count; ++i)
                {
                    textFragments[i] = textFragments[i].Replace("\n", "[BR]");
                    textFragments[i] = textFragments[i].Replace("\0", "[END]");
                    output.WriteLine("{0:D4}: {1}", i, textFragments[i]);
                }
            }
        }
    }
}
