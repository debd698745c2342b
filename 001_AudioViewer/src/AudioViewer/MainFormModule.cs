using System.IO;
using Maintenance;

namespace AudioViewer
{
    public class AudioiVieverFormThread
    {
        /// <summary>
        /// Static, so every AudioiVieverFormThread shares one instance, created by the first
        /// constructor.
        /// </summary>
        private static AudioiVieverFormInstance instance;

        private static frmViewer form;
        /// <summary>
        /// Creates the shared viewer form instance on first use.
        /// </summary>
        public AudioiVieverFormThread()
        {
            if (instance == null)
                instance = new AudioiVieverFormInstance();
        }

        public void Show(string filename ,string caption)
        {
            if (File.Exists(filename))
                form = instance.Show("Recorded files - " + Path.GetDirectoryName(filename)+"\\");
            else
                form = instance.Show($"Snooper Professional [{IniSettings.InstanceId}]");

            form.ShowAudioData(filename);
        }

        public void Update(string filename)
        {
            // Reuses the shown instance without changing its title.
            form = instance.Show();

            form.ShowAudioData(filename);
        }

        public static void Close()
        {
            // There is nothing to close until Show or Update has run.
            if (form != null)
                form.CloseSafe();
        }

        public static bool IsVisible
        {
            get
            {
                // False until an AudioiVieverFormThread has been constructed.
                if (instance == null)
                    return false;
                else
                    return instance.IsVisible();
            }
        }
    }


    public class AudioiVieverFormInstance : CustomFormBaseClass<frmViewer>
    {
        public AudioiVieverFormInstance()
        {
            
        }
    }
}
