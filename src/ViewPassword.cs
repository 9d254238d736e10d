/*
 * Unmasks the password field on pointer down. OnPointerExit masks it again, but runs only when
 * called from elsewhere, since the class implements only IPointerDownHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewPassword : MonoBehaviour, IPointerDownHandler
{

    public InputField password;

    public void OnPointerDown(PointerEventData eventData)
    {
        password.contentType = InputField.ContentType.Standard;
        password.ForceLabelUpdate();
    }

    public void OnPointerExit()
    {
        password.contentType = InputField.ContentType.Password;
        password.ForceLabelUpdate();
    }

}
