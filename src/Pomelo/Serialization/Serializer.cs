/*
 * Writes values into a caller-supplied byte array at a bit Offset, the counterpart of
 * Deserializer. Every write goes through WriteBits one byte at a time, least significant byte
 * first, so values can start at any bit. Bytes is indexed directly, so the caller must size the
 * array, and Size reports how many bytes the written bits occupy.
 */
using UnityEngine;

namespace Pomelo.Serialization
{
    public partial class Serializer
    {
        public int Offset;      // in Bits
        public byte[] Bytes;
        public Serializer()
        {
            
        }

        public Serializer(byte[] bytes)
        {
            SetBytes(bytes);
        }

        /// <summary>
        /// Only rewinds; bytes already in the array stay until they are overwritten.
        /// </summary>
        public void Reset()
        {
            Offset = 0;
        }

        public void SetBytes(byte[] bytes)
        {
            Reset();
            Bytes = bytes;
        }

        public void WriteByte(byte value)
        {
            WriteBits(value, 8);
        }

        /// <summary>
        /// Writes 'count' bits of 'value' at the current bit Offset, also advance the Offset by 'count'
        /// </summary>
        /// <param name="value"></param>
        /// <param name="count"></param>
        public void WriteBits(byte value, int count)
        {
            int byteIndex = Offset / 8;                         // byteIndex * 8 = Offset
            int skipCount = Offset % 8;                         // bits already used in the current byte

            // Example: skipCount 3 gives mask 0b00000111, which keeps the 3 bits already written,
            // and value << 3 fills the upper 5 bits once cast to a byte.
            byte mask = (byte)(~(0xff << skipCount));           // required bits for the skipped part for current byte
            Bytes[byteIndex] = (byte)((Bytes[byteIndex] & mask) | (value << skipCount));

            var remaining = 8 - skipCount;                      // free bits in the current byte
            if( remaining < count ) 
            {
                // The top 3 bits of value (value >> 5 in that example) go to the next byte, which
                // is assigned outright.
                Bytes[byteIndex+1] = (byte)(value >> remaining);
            }

            Offset += count;        // Offset = byteIndex * 8 + skipCount + count
        }

        public void AddByte(byte value)
        {
            WriteByte(value);
        }

        /// <summary>
        /// Only the low byte is taken each pass, so the sign bits the shift carries in for negative
        /// values never reach the output.
        /// </summary>
        public void AddInt(int value)
        {
            for(int i = 0; i < 4; i++)
            {
                AddByte((byte)value);
                value >>= 8;
            }
        }

        public void AddShort(short value)
        {
            for(int i = 0; i < 2; i++)
            {
                AddByte((byte)value);
                value >>= 8;
            }
        }

        public void AddLong(long value)
        {
            for(int i = 0; i < 8; i++)
            {
                AddByte((byte)value);
                value >>= 8;
            }
        }

        public void AddBool(bool value)
        {
            AddByte(value ? (byte)1 : (byte)0);
        }

        public void AddString(string value)
        {
            // ReadString maps a negative length back to null; an empty string writes 0 and no
            // characters.
            if(value == null)
            {
                AddInt(-1);
                return;
            }

            AddInt(value.Length);
            for(int i = 0; i < value.Length; i++)
            {
                AddChar(value[i]);
            }
        }

        /// <summary>
        /// Bits rounded up to whole bytes: Offset 13 gives 2.
        /// </summary>
        public int Size
        {
            get
            {
                var size = Offset / 8;
                if(Offset % 8 > 0) size ++;
                return size;
            }
        }
    }

 
}
