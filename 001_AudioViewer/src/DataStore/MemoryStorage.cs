using System;
using System.IO;
using System.Runtime.InteropServices;

namespace DataStore
{
    /// <summary>
    /// Array based storage - basic version before we get into disk based methods.
    /// Does nothing clever
    /// </summary>
    internal class MemoryStorage<T> : IStorage<T>, IDisposable
    {
        private T[] memory;
        private int elementSize = Marshal.SizeOf(typeof(T));

        /// <summary>
        /// MemoryStorage constructor
        /// </summary>
        public MemoryStorage(int size)
        {
            memory = new T[size];
        }

        public MemoryStorage(short[] data)
        {
            // Two bytes per short; e.g. 10 shorts fill 10 elements of short or 5 of int.
            memory = new T[data.Length * 2 / elementSize];
            System.Buffer.BlockCopy(data, 0, memory, 0, data.Length * 2);
        }

        public MemoryStorage(byte[] data)
        {
            memory = new T[data.Length / elementSize];
            System.Buffer.BlockCopy(data, 0, memory, 0, data.Length);
        }

        public MemoryStorage(Stream input)
        {
            // input.Length must fit an int. Extra bytes beyond whole elements make BlockCopy
            // throw.
            memory = new T[input.Length / elementSize];
            using (MemoryStream copyStream = new MemoryStream())
            {
                input.Position = 0;
                input.CopyTo(copyStream);
                System.Buffer.BlockCopy(copyStream.ToArray(), 0, memory, 0, (int)input.Length);
            }
        }

        public Stream GetReadStream()
        {
            byte[] data = new byte[Count * elementSize];
            System.Buffer.BlockCopy(memory, 0, data, 0, memory.Length * elementSize);
            return new MemoryStream(data);
        }

        public Stream GetWriteStream()
        {
            // Like GetReadStream this is a copy, so writes to it do not change the stored
            // elements.
            byte[] data = new byte[Count * elementSize];
            System.Buffer.BlockCopy(memory, 0, data, 0, memory.Length * elementSize);
            return new MemoryStream(data);
        }

        public T[] ReadFromStorage(long pos, int length)
        {
            // Requests past the end return only the remaining elements.
            if (pos + length > Count)
                length = (int)(Count - (int)pos);

            T[] output = new T[length];
            Array.Copy(memory, pos, output, 0, length);
            return output;
        }

        public void WriteToStorage(T[] data, long pos)
        {
            // Only the array's own bounds check applies, so writing past Count throws
            // IndexOutOfRangeException.
            for (int n = 0; n < data.Length; n++)
            {
                memory[pos + n] = data[n];
            }
        }

        public long Count
        {
            get
            {
                return memory.Length;
            }
        }

        public virtual void Dispose()
        {
            // Any later access throws, since memory is null.
            memory = null;
        }
    }
}
