// Stand-in for the host's DataAnalyzer library (not available): the collector types that
// AudioViewer.DataPump implements and raises.
namespace DataAnalyzer
{
    public static class DataCollector
    {
        public enum SampleDataTypeEnum
        {
            sdt16Bit
        }

        public delegate void FrameReadyHandler(int[] left, int[] right, SampleDataTypeEnum type, int sampleRate);
        public delegate void StatusMessageHandler(string message);
        public delegate void TriggeredHandler();

        /// <summary>
        /// A source of sample frames.
        /// </summary>
        public interface IDataCollectorTransmitter
        {
            event FrameReadyHandler OnFrameReady;
            event StatusMessageHandler OnStatusMessage;
            event TriggeredHandler OnTrigger;
        }
    }
}
