//------------------------------------------------------------------------------
// Strongly typed access to Resources.resx (blank placeholder images).
//------------------------------------------------------------------------------

namespace SnooperMultiChannel.Properties {
    using System;


    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SnooperMultiChannel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        private static System.Drawing.Bitmap GetBitmap(string name) {
            return ((System.Drawing.Bitmap)(ResourceManager.GetObject(name, resourceCulture)));
        }

        internal static System.Drawing.Bitmap _1462414934_gnome_dev_computer => GetBitmap("_1462414934_gnome_dev_computer");
        internal static System.Drawing.Bitmap _1463341114_Cancel_Icon => GetBitmap("_1463341114_Cancel_Icon");
        internal static System.Drawing.Bitmap black_2_audio_simple_repeat_2_24 => GetBitmap("black_2_audio_simple_repeat_2_24");
        internal static System.Drawing.Bitmap black_4_audio_stop_16 => GetBitmap("black_4_audio_stop_16");
        internal static System.Drawing.Bitmap ic_play_arrow_48px_24 => GetBitmap("ic_play_arrow_48px_24");
        internal static System.Drawing.Bitmap inspiration_39_16 => GetBitmap("inspiration_39_16");
        internal static System.Drawing.Bitmap rec_led_off_16x16 => GetBitmap("rec_led_off_16x16");
        internal static System.Drawing.Bitmap remove_01_16 => GetBitmap("remove_01_16");
        internal static System.Drawing.Bitmap tools_20 => GetBitmap("tools_20");
    }
}
