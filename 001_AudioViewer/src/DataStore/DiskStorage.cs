using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DataStore
{
    /// <summary>
    /// Number storage counterpart to MemoryStorage, implements a file based storage method
    /// using a temporary file on disk.
    /// </summary>
    internal class DiskStorage<T> : IStorage<T>, IDisposable
    {
        /// <summary>
        /// Set by SetFilename. Every stream, read and write opens this path anew, and Dispose
        /// deletes the file.
        /// </summary>
        private string             filename;

        public Stream GetReadStream()
        {
            if (filename == null)
            {
                SetFilename();
            }

            // The caller owns the returned stream and must dispose it. The file must already
            // exist.
            return new BufferedStream(new FileStream(filename, FileMode.Open, FileAccess.Read));
        }
        
        public Stream GetWriteStream()
        {
            if (filename == null)
            {
                SetFilename();
            }

            // OpenOrCreate keeps existing content, so writing through this stream overwrites from
            // the start without truncating.
            return new BufferedStream(new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite));
        }

        /// <summary>
        /// Byte width of one element. Count and all file offsets are in elements of this size.
        /// </summary>
        private int elementSize = Marshal.SizeOf(typeof(T));

        /// <summary>   

        /// Create a default storage. The filename is something sensible based on the temp path

        /// </summary>

        public DiskStorage()
        {
            SetFilename();
        }

        /// <summary>   

        /// Creates a file based on the user temp directory. Uses the GetTempFileName call to

        /// retrieve a unique prefix. Caters for multiple instances of the application

        /// </summary>

        private void SetFilename()
        {
            // Use the path, filename combination from GetTempFileName which is guaranteed to be

            // unique and then add some more.

            string givenName = Path.GetTempFileName();
            // GetTempFileName has already created an empty file. It is renamed with a prefix in
            // the same temp folder, so the name stays unique.
            string newFileName = "snpr-edt-" + Path.GetFileName(givenName);
            string tempPath = Path.GetTempPath();
            filename = Path.Combine(tempPath, newFileName);
            File.Move(givenName, filename);
        }

        /// <summary>
        /// DiskStorage constructor that creates the storage file ready for writing
        /// used only when there is a stream to be written for a new file i.e. not in append mode
        /// </summary>
       
        public DiskStorage(int size) 
        {
            // filename is still null here, so GetWriteStream creates the file first. size is a
            // byte length, so Count afterwards is size divided by the element size; e.g. 1000
            // bytes of short give 500 elements.
            using (Stream fStream = GetWriteStream())
                fStream.SetLength(size);
        }

        /// <summary>
        /// DiskStorage constructor that creates the storage file from an array of samples
        /// used only when there is a stream to be written for a new file i.e. not in append mode
        /// </summary>
        public DiskStorage(short[] data)
        {
            using (Stream fStream = GetWriteStream())
            using (BinaryWriter writer = new BinaryWriter(fStream))
                for (int n = 0; n < data.Length; n++)
                    writer.Write(data[n]);    
        }

        public DiskStorage(byte[] data)
        {
            using (Stream fStream = GetWriteStream())
                fStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// This  creates a disk storage, based on an input stream that stores the data. This allows
        /// methods that open a stream to the FS, or to the network to be passed in, to create the file
        /// </summary>
        /// <param name="stream"></param>
        public DiskStorage(Stream stream)
        {
            using (Stream fStream = GetWriteStream())
            {
                // Rewinds a seekable source so the whole stream is copied whatever its position; a
                // network stream is copied from where it stands.
                if (stream.CanSeek)
                    stream.Position = 0;
                stream.CopyTo(fStream);
                fStream.Flush();
            }
               
        }

        /// <summary>
        /// Read some data.
        /// </summary>
        /// <param name="pos">start at</param>
        /// <param name="length">number of elements to read</param>
        /// <returns></returns>
        public T[] ReadFromStorage(long pos, int length)
        {
            // Requests past the end are shortened: with Count 100, pos 90 and length 20, only 10
            // elements are read.
            if (pos + length > Count)
                length = (int)(Count - (int)pos);

            int readSize = length * elementSize;
            T[] output = new T[length];
            byte[] input = new byte[readSize];

            using (FileStream fStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            using (BufferedStream accessor = new BufferedStream(fStream))
            {
                accessor.Seek(pos * elementSize, System.IO.SeekOrigin.Begin);
                int num = accessor.Read(input, 0, readSize);
                // Copies only the bytes actually read. Any remainder of output stays at default.
                System.Buffer.BlockCopy(input, 0, output, 0, num);
                return output;
            }
        }

        /// <summary>

        /// Write some data.

        /// </summary>

        /// <param name="input">Data</param>

        /// <param name="pos">Where to start</param>

        public void WriteToStorage(T[] input, long pos)
        {
            // Writes never grow the file, so the range must lie within the current Count.
            if ((pos + input.Length) > Count)
                throw new IndexOutOfRangeException();

            int writeSize = input.Length * elementSize;
            byte[] output = new byte[writeSize];

            System.Buffer.BlockCopy(input, 0, output, 0, writeSize);

            using (FileStream fStream = new FileStream(filename, FileMode.Open, FileAccess.Write))
            using (BufferedStream accessor = new BufferedStream(fStream))
            {
                accessor.Seek(pos * elementSize, System.IO.SeekOrigin.Begin);
                accessor.Write(output, 0, writeSize);
            }
        }

        public long Count
        {
            get
            {
                var fileinfo = new FileInfo(filename);
                // A trailing partial element is ignored; e.g. 1001 bytes of short count as 500.
                return fileinfo.Length / elementSize;
            }
        }

        #region Boilerplate
        /// <summary>

        /// Standard IDisposable pattern.

        /// </summary>

        public void Dispose()
        {
            Dispose(true);
            // The file is gone, so the finalizer must not delete another instance's file of the
            // same name later.
            GC.SuppressFinalize(this);
        }

        /// <summary>

        /// Standard IDisposable pattern

        /// </summary>

        /// <param name="disposing">Disposing explicitly</param>

        protected virtual void Dispose(bool disposing)
        {
            // Deleting the temp file discards the stored data. The finalizer does the same if
            // Dispose is never called.
            if (File.Exists(filename))
                File.Delete(filename);
        }

        /// <summary>   

        /// Standard IDisposable pattern

        /// </summary>

        ~DiskStorage()
        {
            Dispose(false);
        }
        #endregion

    }
}
