/*
 * Settings panel that pauses the game while open, copies the saved user's choices into its toggles
 * and writes each change back through SaveLoad.Save. The static isActive flag and Game.paused are
 * both set on open and cleared on close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

class SettingsPanel : MonoBehaviour
{
    public static bool isActive = false;
    public GameObject[] piecesToggles;
    public GameObject[] languageToggles;
    public GameObject soundToggle;
    public GameObject musicToggle;
    public GameObject autoToggle;

    void Update ()
	{
        // Escape closes the panel the same way as its close button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SettingsClose();
        }
	}

    public void SettingsLoad()
    {
        Sounds.UIClick();
        isActive = true;
        this.gameObject.SetActive(true);
        Game.paused = true;
        // The pieces and language values serve directly as indexes into the toggle arrays, so each
        // must be below its array's length.
        piecesToggles[SaveLoad.savedUser.pieces].GetComponent<Toggle>().isOn = true;
        languageToggles[SaveLoad.savedUser.language].GetComponent<Toggle>().isOn = true;
        soundToggle.GetComponent<Toggle>().isOn = SaveLoad.savedUser.soundOn;
        musicToggle.GetComponent<Toggle>().isOn = SaveLoad.savedUser.musicOn;
        autoToggle.GetComponent<Toggle>().isOn = SaveLoad.savedUser.autoNextLevelOn;

        Globals.LoadAllText();
    }

    public void SettingsClose()
    {
        isActive = false;
        Game.paused = false;
        this.gameObject.SetActive(false);
    }

    public void PiecesToggle(int num)
    {
        // Acting only when this toggle is on and differs from the saved value skips the call from
        // the toggle being switched off in a group, and the calls caused by SettingsLoad setting
        // isOn.
        if (piecesToggles[num].GetComponent<Toggle>().isOn && SaveLoad.savedUser.pieces != num)
        {
            Sounds.UIClick();
            SaveLoad.savedUser.pieces = num;
            // CellObject.ChangeSprites updates the board for the new piece set before the choice
            // is saved.
            CellObject.ChangeSprites();
            SaveLoad.Save();
        }
    }

    public void LanguagesToggle(int num)
    {
        if (languageToggles[num].GetComponent<Toggle>().isOn && SaveLoad.savedUser.language != num)
        {
            Sounds.UIClick();
            SaveLoad.savedUser.language = num;
            Globals.LoadAllText();
            SaveLoad.Save();
        }
    }

    public void MusicToggle()
    {
        if (SaveLoad.savedUser.musicOn != musicToggle.GetComponent<Toggle>().isOn)
        {
            Sounds.UIClick();
            SaveLoad.savedUser.musicOn = musicToggle.GetComponent<Toggle>().isOn;
            SaveLoad.Save();
        }
    }
    public void SoundToggle()
    {
        if (SaveLoad.savedUser.soundOn != soundToggle.GetComponent<Toggle>().isOn)
        {
            // Unlike the other toggles, soundOn is stored before the click is played.
            SaveLoad.savedUser.soundOn = soundToggle.GetComponent<Toggle>().isOn;
            Sounds.UIClick();
            SaveLoad.Save();
        }
    }

    public void AutoToggle()
    {
        if (SaveLoad.savedUser.autoNextLevelOn != autoToggle.GetComponent<Toggle>().isOn)
        {
            Sounds.UIClick();
            SaveLoad.savedUser.autoNextLevelOn = autoToggle.GetComponent<Toggle>().isOn;
            SaveLoad.Save();
        }
    }

    public void SignOutButton()
    {
        Sounds.UIClick();
        MenuScript.SignOut();
    }

}
