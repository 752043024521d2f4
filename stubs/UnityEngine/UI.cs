// Stand-in for Unity's UI components (UnityEngine.UI): only the fields that the game's scripts use.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public float lineSpacing = 1;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class RawImage : Component
    {
        public Texture texture;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class InputField : Component
    {
        public string text = "";
    }
}
