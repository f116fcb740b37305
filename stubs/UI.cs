// Stand-in for Unity's UI package (UnityEngine.UI) that lets the game's scripts run here; not that package's
// code. Plain components that hold their value; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
