using System;
using System.IO;

namespace DataStore {
   /// <summary>
   /// A class handling data storage 
   /// </summary>
   interface IStorage<T> : IDisposable {
      /// <summary>
      /// Storage of T items addressed by position, and disposable. Count gives the number of items
      /// stored.
      /// </summary>
      Stream GetReadStream();
      Stream GetWriteStream();
      void WriteToStorage(T[] input, long pos);
      T[] ReadFromStorage(long pos, int length);
      long Count { get; }
   }
}
