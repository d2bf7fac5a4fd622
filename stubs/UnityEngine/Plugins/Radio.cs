// Stand-in for the Crosstales radio plugin's player: no stream is played; it only records whether it was told to play.
namespace Crosstales.Radio
{
    public class RadioPlayer : UnityEngine.MonoBehaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
