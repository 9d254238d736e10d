/*
 * Plays a UI click each time the panel becomes active, and hides the panel again when its close
 * action is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InfoPanel : MonoBehaviour
{
    private void OnEnable()
    {
        Sounds.UIClick();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InfoPanelClose()
    {
        this.gameObject.SetActive(false);
    }
}
