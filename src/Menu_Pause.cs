/*
 * Pause panel that restarts the level by requesting a reward ad and reloading the scene. It also
 * keeps a saved sound on/off switch, applied to the global AudioListener and shown on an icon.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu_Pause : MonoBehaviour {

    public Image SoundObj;
    public Sprite SoundOn, SoundOff;


    void Start () {
        HideForm();
        // This runs in the same Start call that hides the panel, so the saved sound setting takes
        // effect as soon as Start runs.
        is_sound();
    }

	public void ShowForm()
    {
        gameObject.SetActive(true);
    }

    public void HideForm()
    {
        gameObject.SetActive(false);
    }

    public void Go_RestartLevel()
    {
        UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.RewardAD();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    private void is_sound()
    {
        // Key is_sound holds 1 for on and 0 for off, and a missing key defaults to on. Any other
        // value leaves audio and icon unchanged.
        if (PlayerPrefs.HasKey("is_sound") == false)
        {
            PlayerPrefs.SetInt("is_sound", 1);
        }
        if (PlayerPrefs.GetInt("is_sound") == 1)
        {
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
        else if (PlayerPrefs.GetInt("is_sound") == 0)
        {
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }
        if (SoundObj != null)
        {
            if (PlayerPrefs.GetInt("is_sound") == 1)
                if (SoundOn != null) SoundObj.sprite = SoundOn;
            if (PlayerPrefs.GetInt("is_sound") == 0)
                if (SoundOff != null) SoundObj.sprite = SoundOff;
        }
        
    }

    public void Set_Sound()
    {
        if (PlayerPrefs.GetInt("is_sound") == 1)
        {
            PlayerPrefs.SetInt("is_sound", 0);
        }
        else if (PlayerPrefs.GetInt("is_sound") == 0)
        {
            PlayerPrefs.SetInt("is_sound", 1);
        }
        is_sound();
    }
}
