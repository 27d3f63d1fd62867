/*
 * Holds a character's life points between 0 and maxLife and mirrors them on a slider and an
 * optional text. Initialize starts the widget full with the attack slider hidden. OnLoseLifePoints
 * lowers the points, redraws, then tells the character. Only widgets parented to the widgets panel
 * move to follow their character on screen.
 */
using UnityEngine;
using UnityEngine.UI;

//Barra de vida (y de carga del ataque) sobre un personaje
public class LifeWidgetBehaviour : MonoBehaviour
{
    public Slider slider;
    public Slider attackSlider;
    public Text text;
    public float height = 2f;

    public CharacterBehaviour character;
    public int lifePoints;
    public int maxLife;

    public void Initialize(CharacterBehaviour c, bool showLife)
    {
        character = c;
        maxLife = c.maxLife;
        lifePoints = maxLife;

        slider.gameObject.SetActive(showLife);
        attackSlider.value = 0;
        attackSlider.gameObject.SetActive(false);
        UpdateUI();
    }

    public void OnLoseLifePoints(int amount)
    {
        // The clamp works both ways, so a negative amount heals but never past the maximum: 3 of
        // 10 minus -9 gives 10.
        lifePoints = Mathf.Clamp(lifePoints - amount, 0, maxLife);
        UpdateUI();
        character.OnLoseLifePoint();
    }

    private void UpdateUI()
    {
        // The max is set before the value because a Unity slider clamps its value to the current
        // max.
        slider.maxValue = maxLife;
        slider.value = lifePoints;

        if (text != null)
        {
            text.text = lifePoints.ToString();
        }
    }

    //Las de los zombies van en el panel de widgets y siguen a su personaje
    private void LateUpdate()
    {
        if (character == null || transform.parent != UIController.instance.widgetsPanel)
        {
            return;
        }

        Vector3 viewPos = Camera.main.WorldToViewportPoint(character.transform.position + Vector3.up * height);
        Vector3 pos = UIController.instance.uiCamera.ViewportToWorldPoint(viewPos);
        pos.z = transform.position.z;
        transform.position = pos;
    }
}
