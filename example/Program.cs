// Does a Unity game's part: loads a word list into a StringList, then compresses and decompresses a file.
using System;
using System.Collections.Generic;
using System.IO;
using RalneRex;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var words = new StringList { strings = new List<string>(File.ReadAllLines(args[0])) };
            var compression = new Compression(words);

            var input = new ByteArray { data = File.ReadAllBytes(args[1]) };
            ByteArray compressed = compression.Compress(input);
            Console.WriteLine("input: " + input.data.Length + " bytes");
            Console.WriteLine("compressed: " + compressed.data.Length + " bytes");

            ByteArray output = compression.Decompress(compressed);
            Console.WriteLine(output.data.AsSpan().SequenceEqual(input.data) ? "same" : "different");
        }
    }
}
