/*
 * UI toggle button for sprinting. A press flips isSprint and tints the image, green for on and
 * white for off. On Start the button hands itself to the third-person input component on the
 * object tagged "Player".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Map3DSprint : MonoBehaviour, IPointerDownHandler
{
    public bool isSprint;

    Image img;
    void Start()
    {
        img = GetComponent<Image>();
        // Needs an object tagged "Player" that carries vThirdPersonInput; without one, Start fails
        // here.
        GameObject.FindGameObjectWithTag("Player").GetComponent<Invector.vCharacterController.vThirdPersonInput>().sprint = this;
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if (isSprint)
        {
            isSprint = false;
            img.color = Color.white;
        }
        else
        {
            isSprint = true;
            img.color = Color.green;
        }
    }
}
