/*
 * Writes an object's fields as a table that KeyBasedDeserializer can index by key hash. Start
 * reserves a 32-bit length word, each Add call appends a hash, a length in bits and the value, and
 * Finish backfills the length, so calls must go Start, then Adds, then Finish. Strings, nested
 * objects, lists and arrays reserve their own length word with StartGroup and fill it with
 * EndGroup by moving Serializer.Offset back and forth. A nested object writes its fields into this
 * same instance without its own Start or Finish, because its group length serves as its table
 * length.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Pomelo.Serialization
{
    /// <summary>
    /// Writes named fields as:
    /// | Hash (32 bit) | Length in bits, including this length field (32 bit) | Data |
    /// </summary>
    public class KeyBasedSerializer
    {
        public Serializer Serializer;
        /// <summary>
        /// Field lengths include the 32-bit length word itself, so an int field records 64 bits and
        /// a byte field 40; a bool takes a whole byte.
        /// </summary>
        private const int 
            BITS_IN_BYTE = 8,
            BITS_IN_BOOL = 8,
            BITS_IN_INT = 32, 
            BITS_IN_FLOAT = 32, 
            BITS_IN_LONG = 64,
            BITS_IN_DOUBLE = 64;

        /// <summary>
        /// Holds a single position, so Start and Finish must pair with no other Start in between.
        /// </summary>
        private int start;

        public KeyBasedSerializer(Serializer serializer)
        {
            Serializer = serializer;
        }

        public void Start()
        {
            start = Serializer.Offset;
            Serializer.AddInt(0);  // reserve space
        }

        public void AddInt(string name, int i)
        {
            Serializer.AddInt(KeyHash.Of(name));
            // 32 + 32 = 64, which the reader adds to the length word's position to reach the next
            // hash.
            Serializer.AddInt(BITS_IN_INT + BITS_IN_INT);
            Serializer.AddInt(i);
        }

        public void AddByte(string name, byte b)
        {
            Serializer.AddInt(KeyHash.Of(name));
            Serializer.AddInt(BITS_IN_INT + BITS_IN_BYTE);
            Serializer.AddByte(b);
        }

        public void AddBool(string name, bool b)
        {
            Serializer.AddInt(KeyHash.Of(name));
            Serializer.AddInt(BITS_IN_INT + BITS_IN_BOOL);
            Serializer.AddBool(b);
        }

        public void AddLong(string name, long l)
        {
            Serializer.AddInt(KeyHash.Of(name));
            Serializer.AddInt(BITS_IN_INT + BITS_IN_LONG);
            Serializer.AddLong(l);
        }

        public void AddDouble(string name, double d)
        {
            Serializer.AddInt(KeyHash.Of(name));
            Serializer.AddInt(BITS_IN_INT + BITS_IN_DOUBLE);
            Serializer.AddDouble(d);
        }

        public void AddFloat(string name, float f)
        {
            Serializer.AddInt(KeyHash.Of(name));
            Serializer.AddInt(BITS_IN_INT + BITS_IN_FLOAT);
            Serializer.AddFloat(f);
        }

        public void AddDateTime(string name, DateTime d)
        {
            AddLong(name, d.Ticks);
        }

        public void AddOther<T>(string name, T serializable) where T:IKeyBasedSerializable
        {
            Serializer.AddInt(KeyHash.Of(name));
            // The group length sits at the position the reader stores for this key, which is where
            // ReadOther begins.
            var index = StartGroup();
            // Sub Fields
            
            serializable.Serialize(this);
            EndGroup(index);
        }

        public void AddList<T>(string name, List<T> serializables) where T:IKeyBasedSerializable
        {
            Serializer.AddInt(KeyHash.Of(name));
            var index = StartGroup();           
            
            // The count sits inside the group, after the group length and before the element
            // groups.
            Serializer.AddInt(serializables.Count);
            for(int i=0;i<serializables.Count;i++)
            {
                var obj = serializables[i];
                // Each element gets its own length word, which the reader's child constructor uses
                // as that element's table bound.
                var elementIndex = StartGroup();
                // Sub Fields

                obj.Serialize(this);
                EndGroup(elementIndex);
            }

            EndGroup(index);
        }

        public void AddArray<T>(string name, T[] serializables) where T:IKeyBasedSerializable
        {
            Serializer.AddInt(KeyHash.Of(name));
            var index = StartGroup();
            
            Serializer.AddInt(serializables.Length);
            for(int i=0;i<serializables.Length;i++)
            {
                var obj = serializables[i];
                var elementIndex = StartGroup();
                // Sub Fields

                obj.Serialize(this);
                EndGroup(elementIndex);
            }

            EndGroup(index);
        }

        public void AddString(string name, string s)
        {
            Serializer.AddInt(KeyHash.Of(name));
            // The group covers the length word, the string's 32-bit prefix (-1 for null) and its
            // characters.
            var index = StartGroup();
            
            Serializer.AddString(s);
            
            EndGroup(index);
        }

        /// <summary>
        /// Example: start 0, then one int field makes end 32 + 96 = 128, so 128 is written at bit 0
        /// and Offset returns to 128.
        /// </summary>
        public void Finish()
        {
            int end = Serializer.Offset;
            Serializer.Offset = start;
            Serializer.AddInt(end - start);
            
            Serializer.Offset = end;
        }

        private int StartGroup()
        {
            int index = Serializer.Offset;
            Serializer.AddInt(0);           // reserve space
            return index;                   // return group offset
        }

        /// <summary>
        /// Same backfill as Finish: the length is counted from the reserved word, includes it, and
        /// Offset is restored to the end.
        /// </summary>
        private void EndGroup(int index) 
        {
            int current = Serializer.Offset;
            Serializer.Offset = index;
            Serializer.AddInt(current - index);

            Serializer.Offset = current;
        }
    }
}
