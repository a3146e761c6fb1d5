using System.Media;

namespace SELLEZO
{
    // Som de clique dos botões (click.wav embutido), tocado sem esperar terminar
    internal static class Sfx
    {
        static SoundPlayer click;

        public static void Click()
        {
            if (click == null) { click = new SoundPlayer(typeof(Sfx).Assembly.GetManifestResourceStream("click.wav")); click.Load(); }
            click.Play();
        }
    }
}
