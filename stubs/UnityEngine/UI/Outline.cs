// Stand-in for Unity UI's Outline, a mesh effect in Unity; here only its enabled flag matters.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Outline : UIBehaviour
    {
    }
}
