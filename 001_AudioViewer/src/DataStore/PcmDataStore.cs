using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DataStore
{
    /// <summary>
    /// Storage undercut specifically for short PCM data
    /// </summary>
    internal class PcmDataStore : GeneralStore<short>
    {
        /// <summary>
        /// The same object the base class holds.
        /// </summary>
        private IStorage<short> storage;

        /// <summary>
        /// Storage constructor
        /// </summary>
        /// <param name="storage"></param>
        public PcmDataStore(IStorage<short> storage) : base(storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Trims the input array based on the start and end points to a given Stream
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        /// <param name="toStream"></param>
        public void Trim(int start, int stop, Stream toStream)
        {
            int chunkSize = 64 * 1024;
            // Edits still in the cache are written first, since the copy reads storage directly.
            FlushCache();
            // Positions below are in bytes, two per 16-bit sample. Disposing this stream closes
            // the source.
            using (Stream fromStream = GetWriteStream())
            {
                byte[] buffer = new byte[chunkSize];
                fromStream.Position = start * 2;
                // Copies samples from start up to but not including stop; e.g. start 100 and stop
                // 300 copy 400 bytes from byte 200.
                long toread = stop * 2 - start * 2;
                // The loop ends only on a zero-byte read: either the source ran out or toread
                // reached zero.
                while (true)
                {
                    int num = 0;
                    if (toread > chunkSize)
                    {
                        num = fromStream.Read(buffer, 0, chunkSize);
                        if (num == 0)
                            break;
                        toStream.Write(buffer, 0, num);
                    }
                    else
                    {
                        num = fromStream.Read(buffer, 0, (int)toread);
                        if (num == 0)
                            break;
                        toStream.Write(buffer, 0, num);
                    }
                    toread -= num;
                }
            }
        }

        /// <summary>
        /// Decimate the stored data into a list a minimum and maximum points for each iteration of the  
        /// decimation, and another list that contains average (RMS) points.
        /// </summary>
        /// <param name="dec">Decimation factor</param>
        /// <param name="peakList">Minx and max</param>
        /// <param name="rmsList"></param>
        public void Decimate(int dec, int start, int stop, out List<MinMxPoint> peakList, out List<MinMxPoint> rmsList)
        {

            // Capacity only. The lists receive one point per full group.
            int size = (stop - start) / dec + 1; //add on the last extra
            // initialise the arrays.

            peakList = new List<MinMxPoint>(size);
            rmsList = new List<MinMxPoint>(size);

            double sumSqr = 0.0;
            short max = short.MinValue;
            short min = short.MaxValue;
            int iter = 0;

            for (int n = start; n < stop; n++)
            {
                short t = this[n];
                // Scales to the range -1 to just under 1.
                double tmp = t / (double)32768;
                sumSqr += tmp * tmp;

                if (t > max)
                    max = t;
                if (t < min)
                    min = t;

                // iter is incremented before comparing, so each point covers dec samples; with
                // dec 4, samples 0 to 3 make the first point. Trailing samples short of a full
                // group produce no point.
                if (++iter >= dec)
                {
                    // we have reached desired decimation level, now post
                    // process result.
                    sumSqr = Math.Sqrt(sumSqr / iter);
                    // The RMS point stores +rms as Min and -rms as Max, with rms averaged over the
                    // group's dec samples.
                    rmsList.Add(new MinMxPoint
                    {
                        Min = sumSqr,
                        Max = -sumSqr
                    });

                    peakList.Add(new MinMxPoint
                    {
                        Min = min /(double)32768,
                        Max = max/ (double)32768
                    });
                    iter = 0;
                    sumSqr = 0;
                    max = short.MinValue;
                    min = short.MaxValue;
                }
            }
        }

        /// <summary>

        /// Multiplies every sample between the supplied indices by the given factor

        /// </summary>

        /// <param name="start"></param>

        /// <param name="stop"></param>

        /// <param name="mul"></param>

        public void Multiply(int start, int stop, double mul)
        {
            // stop is inclusive and clamped to the last sample.
            stop = (int)Math.Min(stop, Count - 1);
            for (int n = start; n <= stop; n++)
            {
                short t = this[n];
                // Products beyond the short range are clipped rather than wrapped.
                this[n] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(t * mul)));
            }
            // Scaled samples may still sit in the cache. Flushing writes them to storage.
            FlushCache();
        }

        /// <summary>

        /// Converts data between supplied indices to double

        /// </summary>

        /// <param name="start"></param>

        /// <param name="stop"></param>

        /// <returns></returns>

        public double[] GetRangeToDouble(int start, int stop)
        {
            double[] returnArray = new double[stop - start];

            int iter = 0;
            // Reads samples from start up to but not including stop.
            for (int n = start; n < stop; n++)
                returnArray[iter++] = this[n] / (double)32768;

            return returnArray;
        }

        /// <summary>

        /// Removes a section of the wav array between the supplied indexes

        /// </summary>

        /// <param name="start"></param>

        /// <param name="stop"></param>

        public void RemoveRange(int start, int stop, Stream toStream)
        {
            int chunkSize = 64 * 1024;
            // Edits still in the cache are written first, since the copy reads storage directly.
            FlushCache();
            using (Stream fromStream = GetWriteStream())
            {
                byte[] buffer = new byte[chunkSize];
                // Keeps samples 0 to start - 1, then resumes at sample stop, so start up to but
                // not including stop are dropped: the range Trim keeps.
                fromStream.Position = 0;
                //Copy the bit before the cut into the new file
                long toread = start * 2;
                while (toread > 0)
                {
                    int num = 0;
                    if (toread > chunkSize)
                    {
                        num = fromStream.Read(buffer, 0, chunkSize);
                        if (num == 0)
                            break;
                        toStream.Write(buffer, 0, num);
                    }
                    else
                    {
                        num = fromStream.Read(buffer, 0, (int)toread);
                        if (num == 0)
                            break;
                        toStream.Write(buffer, 0, num);
                    }
                    toread -= num;
                }

                //Seek past the cut
                fromStream.Position = stop*2;
                //Copy the bits after the cut
                toread = Count * 2 - fromStream.Position;
                // toread is the number of bytes after the cut; e.g. Count 1000 and stop 500 leave
                // 1000 bytes.
                while (toread > 0)
                {
                    int num = 0;
                    if (toread > chunkSize)
                    {
                        num = fromStream.Read(buffer, 0, chunkSize);
                        if (num == 0)
                            break;
                        toStream.Write(buffer, 0, num);
                    }
                    else
                    {
                        num = fromStream.Read(buffer, 0, (int)toread);
                        if (num == 0)
                            break;
                        toStream.Write(buffer, 0, num);
                        // Makes toread negative after the subtraction, ending the loop on the last
                        // chunk.
                        toread = 0;
                    }
                    toread -= num;
                }
            }
        }

        public double GetMax(int start, int stop)
        {
            short max = short.MinValue;
            stop = (int)Math.Min(stop, Count - 1);
            for (int n = start; n <= stop; n++)
            {
                // Abs on an int turns -32768 into 32768, which is clamped to 32767 so it fits a
                // short.
                short t = (short)Math.Min(Math.Abs((int)this[n]), short.MaxValue);
                if (t > max)
                    max = t;
            }
            // Peak magnitude over the inclusive range, scaled to 0 to just under 1.
            return max / 32768.0;
        }

        /// <summary>

        /// Calculated the average value, and then subtracts the average from every data point.

        /// This removes the bias and generates a more normalised looking wav file.

        /// </summary>

        public short RemoveDcOffset()
        {
            long sum = 0;
            long CountWav = Count;

            for (int n = 0; n < CountWav; n++)
            {
                short t = this[n];
                sum += t;
            }
          
            // Truncated mean; e.g. samples 10, 12 and 15 give 37 / 3 = 12. An empty store throws
            // DivideByZeroException here.
            sum = (short)(sum / CountWav);
            // A zero mean leaves the data untouched and skips the flush.
            if (sum == 0)
                return (short) sum;

            for (int n = 0; n < CountWav; n++)
            {
                short src = this[n];

                // If the subtraction leaves the short range, the cast wraps. The next checks pin
                // such results to 32767 or -32767; e.g. 32000 minus -1000 would wrap.
                short dst = (short)(src - sum);
                //prevent wrap over
                if (src > 0 && sum < 0 && dst < 0)
                    dst = 32767;
                if (src < 0 && sum > 0 && dst > 0)
                    dst = -32767;

                this[n] = dst;          
            }
            FlushCache();
            // Returns the mean that was subtracted.
            return (short)sum;
        }
    }

    public class MinMxPoint
    {
        public double Min;
        public double Max;
    }
}
