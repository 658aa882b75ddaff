/*
 * Game-over panel that hides itself at Start. Restarting requests a reward ad, then reloads the
 * active scene, which rebuilds the board and the score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu_Lose : MonoBehaviour {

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
        UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.RewardAD();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

}
