/*
 * Three wrappers that hold an int, a float or a long in a scrambled form rather than as a plain
 * field. Each setter draws a fresh random key, stores a transformed value mixed with that key, and
 * records a checksum of the key and the stored value. Each getter recomputes the checksum, calls
 * RalratiaADBinding.GameExit when it differs, and computes its result from the stored fields.
 */
using UnityEngine;
using System;


namespace Ralratia
{
    public class SecurityInt
    {
        private int _key;
        private int _checksum;
        private int _value;

        public SecurityInt(int val)
        {
            Value = val;
        }

        public int Value
        {
            get
            {
                // Multiplication binds tighter than XOR, so the checksum is (_key * _value) ^
                // _key, with int overflow wrapping in an unchecked context.
                int checkSum = _key * _value ^ _key;
                if ( _checksum != checkSum )
                {
                    RalratiaADBinding.GameExit();
                }
                return ~(int.MaxValue - _value ^ _key);
            }

            set
            {
                // A new key on every assignment means the stored _value usually changes even when
                // the same number is written again.
                _key = UnityEngine.Random.Range(0, int.MaxValue);
                _value = ~(int.MaxValue - value) ^ _key;
                _checksum = _key * _value ^ _key;
            }
        }
    }

    public class SecurityFloat
    {
        private int _key;
        private int _checksum;
        private int _value;

        public SecurityFloat(float val)
        {
            Value = val;
        }

        public float Value
        {
            get
            {
                int checkSum = _key * _value ^ _key;
                if ( _checksum != checkSum )
                {
                    RalratiaADBinding.GameExit();
                }
                int v = ~(int.MaxValue - _value ^ _key);
                byte[] bytes = System.BitConverter.GetBytes(v);
                return System.BitConverter.ToSingle(bytes, 0);
            }

            set
            {
                // The float's 32 bits are reinterpreted as an int through BitConverter so the same
                // integer scrambling applies; the getter turns the int back into a float the same
                // way.
                byte[] bytes = System.BitConverter.GetBytes(value);
                int val = System.BitConverter.ToInt32(bytes, 0);

                _key = UnityEngine.Random.Range(0, int.MaxValue);
                _value = ~(int.MaxValue - val) ^ _key;
                _checksum = _key * _value ^ _key;
            }
        }
    }

    public class SecurityLong
    {
        private long _key;
        private long _checksum;
        private long _value;

        public SecurityLong(long val)
        {
            Value = val;
        }

        public long Value
        {
            get
            {
                long checkSum = _key * _value ^ _key;
                if ( _checksum != checkSum )
                {
                    RalratiaADBinding.GameExit();
                }
                long v = ~(long.MaxValue - _value ^ _key);
                byte[] bytes = System.BitConverter.GetBytes(v);
                return System.BitConverter.ToInt64(bytes, 0);
            }

            set
            {
                byte[] bytes = System.BitConverter.GetBytes(value);
                long val = System.BitConverter.ToInt64(bytes, 0);

                // Keys are drawn between 0 and int.MaxValue even in this long wrapper.
                _key = UnityEngine.Random.Range(0, int.MaxValue);
                _value = ~(long.MaxValue - val) ^ _key;
                _checksum = _key * _value ^ _key;
            }
        }
    }
}
