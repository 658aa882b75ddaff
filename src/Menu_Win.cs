using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu_Win : MonoBehaviour {

    /// <summary>
    /// Starts hidden until the win check calls ShowForm.
    /// </summary>
    void Start () {
        HideForm();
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
        // Restart requests a reward ad, then reloads the scene.
        UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.RewardAD();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

}
