/*
 * Reads values back from a byte buffer addressed in bits. Deserializer keeps a bit Offset; every
 * read goes through ReadBits, which takes up to 8 bits from one or two adjacent bytes, and
 * multi-byte values are read least significant byte first. KeyBasedDeserializer scans an object's
 * field table once in its constructor, mapping each key hash to the bit position of that field's
 * length word. Each named read then jumps there, skips the length and decodes the value; absent
 * fields return the given default. Nested objects, lists and arrays recurse with a child
 * KeyBasedDeserializer at the current offset, and every read moves the shared Offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pomelo.Serialization
{
    public partial class Deserializer
    {
        /// <summary>
        /// Position in bits, not bytes; PeekInt and PeekByte rely on this when they step back 32 or
        /// 8.
        /// </summary>
        public int Offset;
        public byte[] Bytes;

        public Deserializer()
        {

        }

        public Deserializer(byte[] bytes)
        {
            this.SetBytes(bytes);
        }

        public void SetBytes(byte[] bytes)
        {
            this.Bytes = bytes;
            this.Offset = 0;
        }

        public int PeekInt()
        {
            int i = ReadInt();
            Offset -= 32;
            return i;
        }

        public byte PeekByte()
        {
            byte b = ReadByte();
            Offset -= 8;
            return b;            
        }

        /// <summary>
        /// Read 'count' bits from the stream, also advance the Offset by 'count'
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public byte ReadBits(int count)
        {
            // Example: Offset 13, count 8 gives index 1 and skip 5, so the first byte supplies its
            // top 3 bits.
            int index = Offset / 8;
            int skip = Offset % 8;
            
            int value = Bytes[index] >> skip;

            int remaining = 8 - skip;

            // With remaining 3 below count 8, the next byte supplies the other 5 bits, shifted
            // above the first 3.
            if( remaining < count ) 
            {
                value |= Bytes[index + 1] << remaining;
            }

            // ~(0xff << count) keeps only the low count bits; for count 8 that is 0xff, which
            // drops the next byte's extra bits.
            value &= ~(0xff << count);

            Offset += count;

            return (byte)value;
        }

        public byte ReadByte()
        {
            return ReadBits(8);
        }

        /// <summary>
        /// Little-endian: byte i lands at bits 8*i, and adding works like OR because the ranges
        /// never overlap. Bytes 0x01, 0x02, 0, 0 give 0x0201 = 513. A top byte of 0x80 or more
        /// yields a negative int.
        /// </summary>
        public int ReadInt()
        {
            int result = 0;
            for(int i = 0; i < 4; i++)
            {
                byte value = ReadByte();
                result += value << 8*i;
            }
            return result;
        }

        public long ReadLong()
        {
            long result = 0;
            for(int i = 0; i < 8; i++)
            {
                // value is a long so shifts of 32 to 56 happen in 64 bits; with an int the shift
                // count would wrap and bytes would land in the wrong place.
                long value = ReadByte();
                result += value << 8*i;
            }
            return result;
        }

        public bool ReadBool()
        {
            return ReadByte() != 0;
        }

        public short ReadShort()
        {
            // Built in an int and then cast, so a high byte of 0x80 or more gives a negative
            // short.
            int result = 0;
            for(short i = 0; i < 2; i++)
            {
                byte value = ReadByte();
                result += value << 8*i;
            }
            return (short)result;
        }

        /// <summary>
        /// A 32-bit length prefix comes first. A negative length, which AddString writes as -1 for
        /// null, returns null, and length 0 returns an empty string.
        /// </summary>
        public string ReadString()
        {
            int length = ReadInt();

            if(length < 0) return null;

            char[] chars = new char[length];
            for(int i = 0; i < length; i++)
            {
                chars[i] = ReadChar();
            }

            return new string(chars);

        }
    }

    public class KeyBasedDeserializer
    {
        /// <summary>
        /// Key hash mapped to the bit offset of that field's length word, not of its data.
        /// </summary>
        private Dictionary<int, int> positions = new Dictionary<int, int>();
        private Deserializer deserializer;
        /// <summary>
        /// End of this object's field table; a parent reader continues from here after a nested
        /// object.
        /// </summary>
        public int FinalOffset;


        public KeyBasedDeserializer(Deserializer deserializer)
        {
            this.deserializer = deserializer;

            var startOffset = deserializer.Offset;               // Object Field Length
            // With fewer than 32 bits left there is no table, and the constructor stops with no
            // positions, so every named read returns its default.
            if(deserializer.Bytes.Length * 8 < startOffset + 32) { return; }
            // The leading int is the table length in bits, counted from startOffset and including
            // itself, as KeyBasedSerializer.Finish writes it.
            var endOffset = startOffset + deserializer.ReadInt();

            // Each entry is a hash and then a length word counted from its own start, so start +
            // step lands on the next hash. For an int field, step 64 covers 32 bits of length and
            // 32 of value.
            while(deserializer.Offset < endOffset)          // Field:(filedName:getFieldLegnth:field)
            {
                var key = deserializer.ReadInt();           // Field`HashCode
                var start = deserializer.Offset;
                // Two fields with the same hash make Dictionary.Add throw an ArgumentException,
                // which ends the whole parse.
                positions.Add(key, start);                  // key: hashCode value: field position
                var step = deserializer.ReadInt();
                deserializer.Offset = start + step;         // skip this field
            };

            FinalOffset = deserializer.Offset;
        }

        /// <summary>
        /// Returns -1 for a missing key, which can never be a real bit offset.
        /// </summary>
        private int FieldPosition(string name)
        {
            int hash = KeyHash.Of(name);
            if(!positions.ContainsKey(hash)) return -1;
            return positions[hash];
        }

        /// <summary>
        /// Every named read follows this pattern: seek to the field's length word, read past it,
        /// then decode the value. A missing key returns defaultValue and leaves Offset untouched.
        /// </summary>
        public int ReadInt(string name, int defaultValue = 0)
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;            
            deserializer.ReadInt();                     // Field`length step
            return deserializer.ReadInt();
        }

        public byte ReadByte(string name, byte defaultValue = 0)
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;            
            deserializer.ReadInt();                     // Field`length step
            return deserializer.ReadByte();
        }

        public bool ReadBool(string name, bool defaultValue = false)
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;
            deserializer.ReadInt();
            return deserializer.ReadBool();
        }

        public long ReadLong(string name, long defaultValue = 0)
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;
            deserializer.ReadInt();
            return deserializer.ReadLong();
        }

        public float ReadFloat(string name, float defaultValue = 0)
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;
            deserializer.ReadInt();
            return deserializer.ReadFloat();
        }

        public double ReadDouble(string name, double defaultValue = 0)
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;
            deserializer.ReadInt();
            return deserializer.ReadDouble();
        }

        public DateTime ReadDateTime(string name, DateTime defaultValue = default)
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;
            deserializer.ReadInt();
            // The long holds ticks, as AddDateTime writes them.
            return new DateTime(deserializer.ReadLong());
        }

        public string ReadString(string name, string defaultValue = null)
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;
            deserializer.ReadInt();
            // The skipped word is the group length; ReadString then reads the string's own length
            // prefix.
            return deserializer.ReadString();
        }

        /// <summary>
        /// Expects Offset at a group length word; the child constructor uses that word as the
        /// nested table's length, because EndGroup measured it from the same position.
        /// </summary>
        private T DeserializeOther<T>(T defaultValue = default) where T : IKeyBasedSerializable, new()
        {          
            var obj = new T();
            var childDeserializer = new KeyBasedDeserializer(deserializer);
            obj.Deserialize(childDeserializer);
            // Moves past the whole nested object so the next element or field read starts after
            // it.
            deserializer.Offset = childDeserializer.FinalOffset;
            return obj;
        }

        public T ReadOther<T>(string name, T defaultValue = default) where T : IKeyBasedSerializable, new()
        {
            var position = FieldPosition(name);
            if(position < 0) return defaultValue;

            deserializer.Offset = position;
            return DeserializeOther(defaultValue);
        }

        /// <summary>
        /// Layout: group length, element count, then one group per element, read back to back
        /// through FinalOffset. A missing field returns null; a count of 0 returns an empty list.
        /// </summary>
        public List<T> ReadList<T>(string name) where T : IKeyBasedSerializable, new()
        {
            var position = FieldPosition(name);
            if(position < 0) return null;

            deserializer.Offset = position;
            deserializer.ReadInt();                              // Entire group length
            var count = deserializer.ReadInt();
            var list = new List<T>(count);
            for(int i=0;i<count;i++)
            {
                list.Add( DeserializeOther<T>() );
            }

            return list;
        }

        /// <summary>
        /// Same layout as ReadList, since AddArray and AddList write identical bytes.
        /// </summary>
        public T[] ReadArray<T>(string name) where T : IKeyBasedSerializable, new()
        {
            var position = FieldPosition(name);
            if(position < 0) return null;

            deserializer.Offset = position;
            deserializer.ReadInt();                              // Entire group length
            var count = deserializer.ReadInt();
            var arr = new T[count];
            for(int i=0;i<count;i++)
            {
                arr[i] = DeserializeOther<T>();
            }

            return arr;
        }
    }
}
