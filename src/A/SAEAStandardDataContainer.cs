/*
 * Wraps one IConvertible value of type T in the base container by turning it into raw bytes on
 * write and back into T on read. SetValue widens the value to float, double or long, takes
 * BitConverter's bytes and hands them to SetData. GetValue fetches eight bytes through GetData and
 * picks a BitConverter reader from the size field and T. Both directions end in Convert, so
 * callers only ever deal with T.
 */
using System;
using System.Text;
using System.Linq.Expressions;


namespace A
{
    public sealed class SAEAStandardDataContainer<T> : SAEADataContainer where T : IConvertible
    {
        public SAEAStandardDataContainer()
        {
            Init(typeof(T));
        }

        public SAEAStandardDataContainer(T value)
        {
            Init(typeof(T));
            SetValue(value);
        }

        public bool SetValue(T value)
        {
            // Sizes above eight bytes are refused with false; no branch below produces more than
            // eight bytes.
            if (size > 8)
                return false;

            byte[] bytes;

            if (typeof(T).Equals(typeof(float)))
            {
                float floatValue = Convert.ToSingle(value);
                bytes = BitConverter.GetBytes(floatValue);
            }
            else if (typeof(T).Equals(typeof(double)))
            {
                double doubleValue = Convert.ToDouble(value);
                bytes = BitConverter.GetBytes(doubleValue);
            }
            else
            {
                // Every other T, including bool, short and int, is widened to long, so it always
                // yields eight bytes; for example an int 5 becomes a long 5 whose first byte is 5
                // on a little-endian host. A ulong above long.MaxValue throws OverflowException
                // here.
                long longValue = Convert.ToInt64(value);
                bytes = BitConverter.GetBytes(longValue);
            }

            return SetData(bytes, bytes.Length);
        }

        public T GetValue()
        {
            // The buffer is always eight bytes, so every reader below can start at offset 0
            // whatever the size.
            byte[] bytes = new byte[8];
            GetData(bytes, bytes.Length);

            switch (size)
            {
                // A one-byte size is read as bool only when T is bool; otherwise the first two
                // bytes are read as a short.
                case 1:
                    if (typeof(T).Equals(typeof(bool)))
                        return ToBoolean(bytes);
                    else
                        return ToInt16(bytes);

                case 2: // 2바이트형식으로서 float 형식은 따로 없으므로 short형으로 추정.
                    return ToInt16(bytes);

                case 4:
                    if (typeof(T).Equals(typeof(float)))
                        return ToSingle(bytes);
                    else
                        return ToInt32(bytes);

                case 8:
                    if (typeof(T).Equals(typeof(double)))
                        return ToDouble(bytes);
                    else
                        return ToInt64(bytes);

                // Any size other than 1, 2, 4 or 8 is read as a full long.
                default:
                    return ToInt64(bytes);
            }
        }

        protected T ToBoolean(byte[] bytes)
        {
            bool value = BitConverter.ToBoolean(bytes, 0);
            // Convert.ChangeType maps the raw value onto T and throws if T cannot hold it, for
            // example a long above int.MaxValue when T is int.
            return (T)Convert.ChangeType(value, typeof(T));
        }

        protected T ToInt16(byte[] bytes)
        {
            short value = BitConverter.ToInt16(bytes, 0);
            return (T)Convert.ChangeType(value, typeof(T));
        }

        protected T ToInt32(byte[] bytes)
        {
            int value = BitConverter.ToInt32(bytes, 0);
            return (T)Convert.ChangeType(value, typeof(T));
        }

        protected T ToInt64(byte[] bytes)
        {
            long value = BitConverter.ToInt64(bytes, 0);
            return (T)Convert.ChangeType(value, typeof(T));
        }

        protected T ToSingle(byte[] bytes)
        {
            float value = BitConverter.ToSingle(bytes, 0);
            return (T)Convert.ChangeType(value, typeof(T));
        }

        protected T ToDouble(byte[] bytes)
        {
            double value = BitConverter.ToDouble(bytes, 0);
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }

}
