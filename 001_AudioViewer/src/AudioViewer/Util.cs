using System;
using System.Collections.Generic;

using DataStore;

namespace AudioViewer {
   /// <summary>
   /// Random utility functions
   /// </summary>
   class Util {

      /// <summary>
      /// Peak data handling
      /// </summary>
      /// <param name="dec">Number of samples to decimate with</param>
      /// <param name="start">Start point</param>
      /// <param name="stop">End point</param>
      /// <param name="data">Input data</param>
      /// <returns></returns>
      public static List<MinMxPoint> DecimatePeak(int dec, int start, int stop, short[] data) {
         // Blocks hold dec samples: the pre-increment test first passes on the block's last
         // sample. With dec=2, samples 0-1 make the first point.
         List<MinMxPoint> returnData = new List<MinMxPoint>();
         double max = Double.MinValue;
         double min = Double.MaxValue;
         int decimateCount = 0;
         for(int count = start; count < stop; count++) {
            // Dividing by 32768 scales a short into [-1, 1).
            double val = data[count] / 32768.0;
            if(val > max)
               max = val;
            if(val < min)
               min = val;
            // A trailing partial block is dropped, and an empty range returns an empty list.
            if(++decimateCount >= dec) {
               returnData.Add(new MinMxPoint() { Min = min, Max = max });
               decimateCount = 0;
               max = Double.MinValue;
               min = Double.MaxValue;
            }
         }

         return returnData;
      }

      /// <summary>
      /// RMS data handling
      /// </summary>
      /// <param name="dec">Number of samples to decimate with</param>
      /// <param name="start">Start point</param>
      /// <param name="stop">End point</param>
      /// <param name="data">Input data</param>
      /// <returns></returns>
      public static List<MinMxPoint> DecimateRms(int dec, int start, int stop, short[] data) {
         List<MinMxPoint> returnData = new List<MinMxPoint>();
         double square = 0;
         int decimateCount = 0;
         for(int count = start; count < stop; count++) {
            double val = data[count] / 32768.0;
            square += val * val;
            if(++decimateCount >= dec) {
               // decimateCount has already been incremented here, so it equals the number of
               // samples summed, dec.
               square = Math.Sqrt(square / decimateCount);
               // Min holds the positive RMS and Max its negative, mirroring the envelope about
               // zero.
               returnData.Add(new MinMxPoint() { Min = square, Max = -square });
               decimateCount = 0;
               square = 0;
            }
         }
         return returnData;
      }

      /// <summary>
      /// Return a double array in the range
      /// </summary>
      /// <param name="data"></param>
      /// <param name="start"></param>
      /// <param name="stop"></param>
      /// <returns></returns>
      public static double[] GetRangeToDouble(short[] data, int start, int stop) {
         // One slot per sample copied, start included and stop excluded.
         double[] returnData = new double[stop - start];
         int returnDataIndex = 0;
         for(int count = start; count < stop; count++) {
            returnData[returnDataIndex++] = data[count] / 32768.0;
         }
         return returnData;
      }

      // Remove the data points in the range (start to stop)
      public static short[] RemoveRange(short[] data, int start, int stop) {
         // Keeps data[0..start] including start, then data[stop..end]. For length 10, start 2 and
         // stop 5 it keeps 3+5=8 values in an array of 8.
         short[] returnData = new short[start + data.Length - stop + 1];
         int newData = 0;
         for(int count = 0; count <= start; count++) {
            returnData[newData++] = data[count];
         }
         for(int count = stop; count < data.Length; count++) {
            returnData[newData++] = data[count];
         }
         return returnData;
      }

      // Return a short array in the range. Start is included, stop excluded
      public static short[] GetRangeToShort(short[] data, int start, int stop) {
         // Length is stop-start, one element per sample copied.
         short[] returnData = new short[stop - start];
         int returnDataIndex = 0;
         for(int count = start; count < stop; count++) {
            returnData[returnDataIndex++] = data[count];
         }
         return returnData;
      }
   }
}
