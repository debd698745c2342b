/*
 * Pairs 8 kHz 16-bit mono PCM with 8 kHz mono ADPCM; AudioHelper's PcmToAcm and AcmToPcm share
 * instances of it.
 */
using NAudio.Wave;

namespace AudioTools
{
    internal class MicrosoftAdpcmChatCodec : AcmChatCodec
    {
        public MicrosoftAdpcmChatCodec()
            : base(new WaveFormat(8000, 16, 1), new AdpcmWaveFormat(8000, 1))
        {
        }

        public override string Name
        {
            get { return "Microsoft ADPCM"; }
        }
    }
}
