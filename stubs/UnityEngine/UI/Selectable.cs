// Stand-in for Unity UI's Selectable and SpriteState: selection through the EventSystem, no visual transitions.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public SpriteState spriteState;
        public Graphic targetGraphic;

        public void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite disabledSprite;
    }
}
