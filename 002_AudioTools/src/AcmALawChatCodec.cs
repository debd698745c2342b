/*
 * Pairs 8 kHz 16-bit mono PCM with 8 kHz mono G.711 a-law as the two formats given to the
 * AcmChatCodec base.
 */
using NAudio.Wave;

namespace AudioTools
{
    internal class AcmALawChatCodec : AcmChatCodec
    {
        public AcmALawChatCodec()
            : base(new WaveFormat(8000, 16, 1), WaveFormat.CreateALawFormat(8000, 1))
        {
        }

        public override string Name
        {
            get { return "ACM G.711 a-law"; }
        }
    }
}
