using System.IO;
using System.Linq;
using DataStore;
using Xunit;

/// <summary>
/// The DataStore rules the editor's jobs rest on.
/// </summary>
public class DataStoreTests
{
    /// <summary>
    /// Each call builds its store on a fresh DiskStorage that holds the given values.
    /// </summary>
    static PcmDataStore Store(params short[] data) => new PcmDataStore(new DiskStorage<short>(data));

    /// <summary>
    /// Runs write against a new DiskStorage and reads the result back as samples. The write stream
    /// is disposed before the store opens the storage.
    /// </summary>
    static short[] Written(System.Action<Stream> write)
    {
        var disk = new DiskStorage<short>();
        using (var s = disk.GetWriteStream())
            write(s);
        using (var store = new PcmDataStore(disk))
            return Enumerable.Range(0, (int)store.Count).Select(i => store[i]).ToArray();
    }

    [Fact]
    public void CacheWindowWritesEditsBackWhenItMoves()
    {
        var memory = new MemoryStorage<short>(new short[10]);
        // With a window of 4 values, index 8 lies outside the window that holds index 1, so
        // writing it moves the window.
        var store = new GeneralStore<short>(memory) { CacheSize = 4 };
        store[1] = 7;
        // The edit still sits only in the cache window, so storage reads 0.
        Assert.Equal(0, memory.ReadFromStorage(1, 1)[0]);
        store[8] = 9;
        Assert.Equal(new short[] { 0, 7, 0, 0, 0, 0, 0, 0, 9, 0 }, Enumerable.Range(0, 10).Select(i => store[i]).ToArray());
        Assert.Equal(7, memory.ReadFromStorage(1, 1)[0]);
    }

    [Fact]
    public void PendingCacheEditsReachRangeReadsWritesAndTrim()
    {
        var memory = new MemoryStorage<short>(new short[10]);
        var store = new GeneralStore<short>(memory) { CacheSize = 4 };
        store[1] = 7;
        // GetRange returns the pending edit at index 1 before it has reached storage.
        Assert.Equal(new short[] { 0, 7, 0, 0, 0, 0 }, store.GetRange(0, 6));
        store[2] = 8;
        store.WriteRange(new short[] { 5 }, 8);
        Assert.Equal(new short[] { 0, 7, 8, 0, 0, 0, 0, 0, 5, 0 }, Enumerable.Range(0, 10).Select(i => store[i]).ToArray());

        using (var pcm = Store(1, 2, 3, 4))
        {
            pcm[1] = 9;
            // Trim writes out the pending 9 at index 1, not the 2 in storage.
            Assert.Equal(new short[] { 1, 9, 3 }, Written(s => pcm.Trim(0, 3, s)));
        }
    }

    [Fact]
    public void TrimKeepsStartUpToStop()
    {
        using (var store = Store(0, 1, 2, 3, 4, 5, 6, 7))
            Assert.Equal(new short[] { 2, 3, 4 }, Written(s => store.Trim(2, 5, s)));
    }

    [Fact]
    public void RemoveRangeDropsTheRangeAndKeepsStereoPairs()
    {
        // Frame f holds left f+1 and right -(f+1).
        short[] frames = Enumerable.Range(0, 20).Select(i => (short)(i % 2 == 0 ? i / 2 + 1 : -(i / 2 + 1))).ToArray();
        using (var store = Store(frames))
        {
            // Values start up to stop are dropped, the range Trim keeps: frames 4 to 6.
            short[] kept = Written(s => store.RemoveRange(6, 12, s));
            Assert.Equal(new short[] { 1, -1, 2, -2, 3, -3, 7, -7, 8, -8, 9, -9, 10, -10 }, kept);
        }
    }

    [Fact]
    public void RangesHoldOneValuePerSample()
    {
        using (var store = Store(0, 16384, -16384, 8192))
            Assert.Equal(new[] { 0.5, -0.5 }, store.GetRangeToDouble(1, 3));
        Assert.Equal(new short[] { 2, 3 }, AudioViewer.Util.GetRangeToShort(new short[] { 1, 2, 3, 4 }, 1, 3));
    }

    [Fact]
    public void DecimateMakesOnePointPerFullGroupOfDec()
    {
        using (var store = Store(0, 16384, -32768, 0, 8192, 8192, 8192, 8192, 100, 100, 100))
        {
            // 11 values with dec 4 make two full groups, and the last 3 values give no point.
            // Group 0 spans -32768/32768 = -1 to 16384/32768 = 0.5. Group 1 has an RMS of
            // 8192/32768 = 0.25, stored as Min 0.25 and Max -0.25.
            store.Decimate(4, 0, 11, out var peak, out var rms);
            Assert.Equal(2, peak.Count);
            Assert.Equal((-1.0, 0.5), (peak[0].Min, peak[0].Max));
            Assert.Equal((0.25, -0.25), (rms[1].Min, rms[1].Max));
        }
    }

    [Fact]
    public void MultiplyIncludesStopClampsToTheEndAndClips()
    {
        using (var store = Store(10, 10, 10, 10, 10, 30000, -30000))
        {
            // Stop is inclusive here, so indexes 1 and 2 double to 20.
            store.Multiply(1, 2, 2);
            store.Multiply(3, 4, 0);
            // Stop 100 is clamped to the last index. 30000 * 1.25 = 37500 clips to 32767, and
            // -37500 clips to -32768.
            store.Multiply(5, 100, 1.25);
            Assert.Equal(new short[] { 10, 20, 20, 0, 0, 32767, -32768 }, Written(s => { using (var r = store.GetReadStream()) r.CopyTo(s); }));
        }
    }
}
