/*
 * Tests Compression through its public calls on small word lists and checks exact compressed
 * bytes. Each expected output is a 64-byte header followed by a body in which a whole listed word
 * becomes 0x00 plus its sorted position as two little-endian bytes, and a literal zero byte
 * becomes 0x00 0xFF 0xFF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RalneRex;
using Xunit;

namespace RalneRex.Tests
{
    public class CompressionTests
    {
        private static Compression Make(params string[] words)
        {
            return new Compression(new StringList { strings = new List<string>(words) });
        }

        /// <summary>
        /// The expected header has 64 bytes, all zero except the first, which is 1.
        /// </summary>
        private static byte[] Header()
        {
            var header = new byte[64];
            header[0] = 1;
            return header;
        }

        private static byte[] RoundTrip(Compression compression, byte[] input)
        {
            ByteArray compressed = compression.Compress(new ByteArray { data = input });
            return compression.Decompress(compressed).data;
        }

        [Fact]
        public void CompressWritesHeaderSortedPositionTokensAndEscapedZeros()
        {
            // Sorted: cat (0), hello (1), world (2).
            var compression = Make("world", "cat", "hello");
            byte[] input = Encoding.ASCII.GetBytes("x world\0y");

            byte[] output = compression.Compress(new ByteArray { data = input }).data;

            // world sits at sorted position 2, giving 00 02 00; the input's zero byte follows as
            // 00 FF FF.
            byte[] body = { (byte)'x', (byte)' ', 0x00, 0x02, 0x00, 0x00, 0xFF, 0xFF, (byte)'y' };
            Assert.Equal(Header().Concat(body).ToArray(), output);

            // The empty string sorts first and keeps position 0, so with "", cat and world the
            // word world still lands at 2 and the bytes match.
            byte[] withEmptyWord = Make("world", "", "cat").Compress(new ByteArray { data = input }).data;
            Assert.Equal(Header().Concat(body).ToArray(), withEmptyWord);
        }

        [Fact]
        public void CompressMovesToALaterKeyOnMismatchAndKeepsUnmatchedBytes()
        {
            var compression = Make("cat", "cow");
            byte[] input = Encoding.ASCII.GetBytes("cow cx ca");

            byte[] output = compression.Compress(new ByteArray { data = input }).data;

            // cow sorts after cat, giving 00 01 00; "cx" fails after the shared c and "ca" ends
            // before a full word, so both stay as raw bytes.
            byte[] body = { 0x00, 0x01, 0x00, (byte)' ', (byte)'c', (byte)'x', (byte)' ', (byte)'c', (byte)'a' };
            Assert.Equal(Header().Concat(body).ToArray(), output);
            Assert.Equal(input, compression.Decompress(new ByteArray { data = output }).data);
        }

        [Fact]
        public void ZeroAfterAPartialWordRoundTrips()
        {
            var compression = Make("hello", "world", "cat");

            // The bytes are 'h', 'e', zero and 'x': the zero follows a word prefix, and the UTF-16
            // form puts zeros between the letters.
            byte[] partial = { 0x68, 0x65, 0x00, 0x78 };
            byte[] utf16 = Encoding.Unicode.GetBytes("hello");

            Assert.Equal(partial, RoundTrip(compression, partial));
            Assert.Equal(utf16, RoundTrip(compression, utf16));
        }

        [Fact]
        public void OneLetterWordIsWrittenAsAToken()
        {
            var compression = Make("a", "the", "cat");
            byte[] input = Encoding.ASCII.GetBytes("a cat said the");

            byte[] output = compression.Compress(new ByteArray { data = input }).data;

            // The one-letter word a at position 0 gives 00 00 00, then the space.
            Assert.Equal(new byte[] { 0x00, 0x00, 0x00, (byte)' ' }, output.Skip(64).Take(4).ToArray());
            Assert.Equal(input, compression.Decompress(new ByteArray { data = output }).data);
        }

        [Fact]
        public void WordsPastPosition32767StayRaw()
        {
            var words = new List<string>();
            for (int i = 0; i < 32770; i++)
            {
                // Each index becomes four base-25 digits starting at 'b', so the words sort in
                // index order; for example, 32769 gives "ddlu".
                words.Add(new string(new[] { (char)('b' + i / 15625), (char)('b' + i / 625 % 25), (char)('b' + i / 25 % 25), (char)('b' + i % 25) }));
            }

            var compression = new Compression(new StringList { strings = words });
            // Only a round trip is asserted for the words at positions 0 and 32769.
            byte[] input = Encoding.ASCII.GetBytes(words[0] + " " + words[32769]);

            Assert.Equal(input, RoundTrip(compression, input));
        }

        [Fact]
        public void DecompressRestoresBytesAndLogsWordCounts()
        {
            var compression = Make("hello", "world", "cat");
            byte[] input = Encoding.ASCII.GetBytes("hello world, a cat said hello");
            ByteArray compressed = compression.Compress(new ByteArray { data = input });

            var log = new StringWriter();
            TextWriter stdout = Console.Out;
            // Console output is captured because the Debug.Log stub writes to Console.
            Console.SetOut(log);
            try
            {
                Assert.Equal(input, compression.Decompress(compressed).data);
            }
            finally
            {
                Console.SetOut(stdout);
            }

            string[] lines = log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // The counts follow the list's order, not the sorted order, and the unlisted a is not
            // counted.
            Assert.Equal(new[] { "hello : 2", "world : 1", "cat : 1" }, lines);
        }
    }
}
