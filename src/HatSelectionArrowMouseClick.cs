/*
 * Forwards a hat-arrow press to the shared WizardHatSelection, passing this arrow's category and
 * direction. The press goes through only when the parent Wizard's pw.isMine is true and the
 * connecter matching that wizard's player number has RewiredID 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HatSelectionArrowMouseClick : MonoBehaviour
{
    [SerializeField]
    private int _catergory;
    [SerializeField]
    private int _direction;

    public int Catergory { get { return _catergory; } }
    public int Direction { get { return _direction; } }

    public void HatSelection()
    {
        Wizard wizard = GetComponentInParent<Wizard>();
        if (wizard.pw.isMine)
        {
            foreach (RewiredPlayerConnecter connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
            {
                if (connecter.PlayerNumber == wizard.PlayerNumber)
                {
                    if (connecter.RewiredID == 0)
                         PunBehaviourManager<SelectionManager>.Instance.GetComponent<WizardHatSelection>().ChangeItemInSelectedCategori(_catergory, _direction, wizard.PlayerNumber);
                    // Returns after the first connecter whose player number matches, whether or
                    // not it forwarded, so later matches are ignored.
                    return;
                }
            }
        }
    }
}
