// Stand-in for the TextMesh Pro package (TMPro) that lets the game's scripts run here; not that package's
// code. The text is held, not drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
