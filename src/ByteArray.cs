/*
 * Holds a raw byte buffer passed into and returned from compression.
 */
using UnityEngine;
using System.Linq;

namespace RalneRex
{
    public class ByteArray
    {
        public byte[] data;
    }
}
