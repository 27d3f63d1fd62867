/*
 * Shows a character's attack-range circle. Initialize scales the canvas by the range, ShowArea
 * switches it on or off, and LateUpdate keeps it under the character while it is enabled.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

//Circulo del alcance de ataque de un personaje
public class AreaBehaviour : MonoBehaviour
{
    public enum AreaState
    {
        Disabled,
        Enabled
    }

    public AreaState state;
    public Canvas areaCanvas;
    public CharacterBehaviour character;
    public UICircle border;
    public UICircle circle;

    public void Initialize(float distance)
    {
        areaCanvas.transform.localScale = Vector3.one * distance;
    }

    public void ShowArea(bool show)
    {
        state = show ? AreaState.Enabled : AreaState.Disabled;
        areaCanvas.gameObject.SetActive(show);
    }

    private void LateUpdate()
    {
        if (character == null || state == AreaState.Disabled)
        {
            return;
        }

        Vector3 pos = character.transform.position;
        // The canvas keeps its own height, so only x and z follow the character.
        pos.y = areaCanvas.transform.position.y;
        areaCanvas.transform.position = pos;
    }
}
