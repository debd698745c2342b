/*
 * Pairs 8 kHz 16-bit mono PCM with the GSM 6.10 wave format for the AcmChatCodec base.
 */
using NAudio.Wave;

namespace AudioTools
{
    class Gsm610ChatCodec : AcmChatCodec
    {
        public Gsm610ChatCodec()
            : base(new WaveFormat(8000, 16, 1), new Gsm610WaveFormat())
        {
            
        }

        public override string Name
        {
            get { return "GSM 6.10"; }
        }
    }
}
