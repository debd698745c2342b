/*
 * Forwards caller-supplied left and right sample arrays to OnFrameReady subscribers, tagging them
 * as 16-bit data along with the sample rate.
 */
using DataAnalyzer;

namespace AudioViewer {
   public class DataPump : DataCollector.IDataCollectorTransmitter {
      public int FrameSize { get; set; }
      public event DataAnalyzer.DataCollector.FrameReadyHandler OnFrameReady;
      public event DataAnalyzer.DataCollector.StatusMessageHandler OnStatusMessage;
      public event DataAnalyzer.DataCollector.TriggeredHandler OnTrigger;

      public void SendData(int[] left, int[] right, int sampleRate) {
         // With no handler attached, the frame is silently dropped.
         if(OnFrameReady != null) {
            OnFrameReady(left, right, DataCollector.SampleDataTypeEnum.sdt16Bit, sampleRate);
         }
      }
   }
}
