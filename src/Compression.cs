/*
 * Compresses byte data by replacing dictionary words with two-byte indexes, and expands it back. A
 * StringList asset supplies the words. The constructor sorts them and caches their ASCII bytes,
 * and those sorted positions become the token values, so Compress and Decompress need dictionaries
 * with the same words. Compress writes a 64-byte header and then copies input bytes, writing a
 * zero byte plus a short index whenever a whole word matches and escaping literal zeros as zero
 * plus -1. Decompress skips the header, reverses this, and logs how often each word was used.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.IO;
using System.Text;

namespace RalneRex
{
    /// <summary>
    /// Asset holding the word list used as the compression dictionary.
    /// </summary>
    [CreateAssetMenu]
    public class StringList : ScriptableObject
    {
        public List<string> strings;
    }

    public class Compression
    {
        private const int VERSION = 1;

        private StringList _dict;

        private int _cache_size;     
        /// <summary>
        /// ASCII bytes of each dictionary word in sorted order; a token's short value is a position
        /// in this list.
        /// </summary>
        private List<byte[]> _cache_keys = new List<byte[]>();     
        /// <summary>
        /// For each sorted word, its position in the asset's list; IndexOf returns the first
        /// position, so duplicate words share one.
        /// </summary>
        private List<int> _cache_indexes = new List<int>();

        private System.Random _rnd = new System.Random();

        public Compression(
            StringList dictionary)
        {
            _dict = dictionary;

            // load dictionary into byte[] array, this will speed up compare
            List<string> dic = dictionary.strings.OrderBy(q => q).ToList();

            for (int i = 0; i < dic.Count; i++)
            {
                string word = dic[i];
                byte[] bytes = Encoding.ASCII.GetBytes(word);

                _cache_keys.Add(bytes);
                _cache_indexes.Add(dictionary.strings.IndexOf(word));
            }

            // A token stores the key position as a short, so only the words at positions up to 32767
            // are used as keys; later words stay as raw bytes.
            _cache_size = Math.Min(_cache_keys.Count, 32768);
        }

        /// <summary>
        /// Scans the input one byte at a time, either idle or matching a candidate key whose first
        /// cachePos bytes equal the buffered bytes. Matching is greedy: the first key in sorted
        /// order that completes wins, so with keys "the" and "then", the input "then" becomes a
        /// token for "the" followed by a raw 'n'.
        /// </summary>
        public ByteArray Compress(ByteArray data)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);

            var m = new MemoryStream(data.data);
            var reader = new BinaryReader(m);

            // header info ---------------------------------------------------------

            // Version
            writer.Write(VERSION);

            // Reserved index data
            for (int it = 0; it < 15; it++)
            {
                // Together with the version, these zeros make 16 ints, a 64-byte header that
                // Decompress reads past.
                writer.Write(0);
            }



            // pack data -----------------------------------------------------------

            byte[] cache = new byte[1024];
            // cache holds the bytes matched so far, cachePos is their count and basePos is the
            // index of the candidate key.
            bool isSearching = false;
            int cachePos = 0;
            int basePos = 0;

            while (m.Position < m.Length)
            {
                bool found = false;
                byte read = reader.ReadByte();

                if (isSearching == false)
                {
                    if (read == 0) // คำว่างเปล่า
                    {
                        // Zero marks a token, so a literal zero is written as zero followed by the
                        // reserved index -1.
                        writer.Write((byte)0);
                        writer.Write((short)-1);

                        continue;
                    }

                    // Picks the first key in sorted order that starts with this byte; keys after
                    // it are only tried if a later byte mismatches.
                    for (int i = 0; i < this._cache_size; i++)
                    {
                        if (this._cache_keys[i].Length > 0 && read == this._cache_keys[i][0])
                        {
                            isSearching = true;
                            cache[0] = read;
                            basePos = i;
                            cachePos = 1;
                            found = true;

                            // A one-byte key is complete at once and is written as a token without
                            // staying in the search state.
                            if (cachePos >= this._cache_keys[i].Length)
                            {
                                writer.Write((byte)0);
                                writer.Write((short)basePos);

                                isSearching = false;
                            }

                            break;
                        }
                    }

                    if (!found)
                    {
                        // No key starts with this byte, so it is copied unchanged; it cannot be
                        // zero here.
                        writer.Write(read);
                    }
                }
                else // ค้นหาคำ
                {
                    // Continues the current candidate: the byte must equal the key's byte at
                    // position cachePos.
                    byte[] key = this._cache_keys[basePos];

                    cache[cachePos] = read;

                    // เช็กคำ
                    if (read == key[cachePos])
                    {
                        cachePos++;

                        // Found Match!
                        if (cachePos >= key.Length)
                        {
                            isSearching = false;

                            writer.Write((byte)0);
                            writer.Write((short)basePos);
                        }
                    }
                    // การสะกดคำอาจสะกดผิด หรือ คำพิมพ์ผิด
                    else
                    {
                        // ค้นหาคำใหม่โดยใช้ cache
                        for (int i = basePos + 1; i < _cache_size; i++)
                        {
                            bool missMatch = false;
                            // Only keys after basePos are tried, and a key qualifies when its
                            // first cachePos + 1 bytes equal the buffered bytes, including the new
                            // one. With keys "cab" and "cat", the input "cat" fails on "cab" at
                            // 't', then "cat" matches all three bytes and is written as index 1.
                            key = this._cache_keys[i];

                            for (int j = 0; j <= cachePos; j++)
                            {
                                if (cache[j] != key[j])
                                {
                                    missMatch = true;
                                    break; // for (j)
                                }
                            }

                            if (!missMatch)
                            {
                                basePos = i;
                                cachePos++;
                                found = true;
                                
                                if (cachePos >= key.Length)
                                {
                                    writer.Write((byte)0);
                                    writer.Write((short)basePos);
        
                                    isSearching = false;
                                }

                                break; // for (i)
                            }
                        }

                        // ใหม่ (XX) หรือ ไม่ใช้คำพบใน วนลูป
                        if (!found)
                        {
                            // When no word fits, the bytes gathered so far are emitted unchanged,
                            // followed by the current byte, a zero escaped as 0 followed by -1.
                            writer.Write(cache, 0, cachePos);
                            // The current byte is not retried as the start of a new word.
                            writer.Write(read);
                            if (read == 0)
                            {
                                writer.Write((short)-1);
                            }

                            isSearching = false;
                        }
                    }
                }
            }

            // If the input ends mid-word, the partial bytes are still buffered, so they are
            // flushed as raw bytes.
            if (isSearching)
            {
                writer.Write(cache, 0, cachePos);
            }

            writer.Close();
            reader.Close();

            ByteArray result = new ByteArray {data = ms.ToArray()};

            return result;
        }

        /// <summary>
        /// Reverses Compress using the same sorted key list, so the dictionary must match the one
        /// used to compress.
        /// </summary>
        public ByteArray Decompress(ByteArray data)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);

            var m = new MemoryStream(data.data);
            var reader = new BinaryReader(m);

            Dictionary<int, int> stats = new Dictionary<int, int>();

            // header info
            int version = reader.ReadInt32();

            for (int it = 0; it < 15; it++)
            {
                reader.ReadInt32();
            }

            // unpack data
            while (m.Position < m.Length)
            {
                // Any nonzero byte is literal; a zero is always followed by a little-endian short.
                byte read = reader.ReadByte();

                if (read != 0)
                {
                    writer.Write(read);
                    continue;
                }

                // read index
                int index = reader.ReadInt16();

                if (index == -1) // คำว่างเปล่า
                {
                    writer.Write((byte)0); // NULL
                    continue;
                }

                // Writes the key's ASCII bytes, restoring the matched word.
                writer.Write(_cache_keys[index]);

                            // --------------- STATS --------------- 

                            if (!stats.ContainsKey(index))
                            {
                                // Counts how many times each index was expanded, for the log
                                // written at the end.
                                stats.Add(index, 1);
                            }
                            else
                            {
                                stats[index]++;
                            }
            }

            writer.Close();
            reader.Close();

            ByteArray result = new ByteArray {data = ms.ToArray()};

                        foreach (var stat in stats)
                        {
                            // Logs each used word with its count to Unity's console.
                            UnityEngine.Debug.Log(System.Text.Encoding.ASCII.GetString(_cache_keys[stat.Key]) + " : " + stat.Value);
                        }

            return result;
        }
    }
}
