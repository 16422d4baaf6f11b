// Stand-in for Unity UI's Dropdown: a Selectable holding the index of its chosen option.
namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public int value;
    }
}
